/*
 * Builds a debug scroll-view table of map options keyed by the Option enum. The table is created
 * on awake, or again on enable if none exists yet. The static helpers carry
 * ConditionalAttribute("TL_DEBUG"), so without that symbol every call to them, including its
 * argument evaluation, is removed at compile time and ref arguments keep the caller's values.
 */
using System;
using UnityEngine;

public class MapDebugOption : SingletonBehaviour<MapDebugOption>
{
	public MapDebugOption()
	{
	}

	private MapDebugOption.Table table_;

    private void Create()
    {
        // The table is created under this object's transform, so it lives and dies with the
        // singleton.
        table_ = DebugScrollViewBase<Option>.Create<Table>(base.transform);

        table_.ADD_TOGGLE(Option.ShowGpsStatus, "Gps状態表示");
        table_.ADD_TOGGLE(Option.DebugTapMove, "画面2本長押しで移動", !Application.isMobilePlatform);
        table_.ADD_BUTTON(Option.ClearDebugMove, "デバッグ移動量をクリア", () => { });
        // The label shows the server URL as read at creation time.
        table_.ADD_LABEL(Option.GameServerUrl, WebOperator.GameServerUrl);
        table_.ADD_TOGGLE(Option.Relocate, "再配置可能にする");
        table_.ADD_DROPDOWN<MapLoadResult>(Option.LoadResult, "マップロード結果", null, null, null, MapLoadResult.Success);
        table_.ADD_SLIDER(Option.AdditionalZoom, "広域地図[1~10]", 1, 10);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Create();
    }

    private void OnEnable()
    {
        // OnAwake has normally built the table already; this check keeps a re-enable from adding a
        // second one.
        if (this.table_ == null)
        {
            Create();
        }
    }

    private class Table : DebugScrollViewBase<Option>
    {
    }

    [System.Diagnostics.ConditionalAttribute("TL_DEBUG")]
    public static void VALUE<T>(Option key, ref T ret)
    {
        if (MapDebugOption.IsValid && MapDebugOption.Instance.table_ != null)
        {
        }
    }

    [System.Diagnostics.ConditionalAttribute("TL_DEBUG")]
    public static void SET_VALUE<T>(Option key, T value)
    {
        if (MapDebugOption.IsValid && MapDebugOption.Instance.table_ != null)
        {
        }
    }

    [System.Diagnostics.ConditionalAttribute("TL_DEBUG")]
    public static void IS_RELOCATABLE(ref bool res)
    {
        Boolean tmp = false;
        // OR-ing with false leaves res as passed, so a caller's true is never cleared.
        res = res || tmp;
    }

    [System.Diagnostics.ConditionalAttribute("TL_DEBUG")]
    public static void GET_MAP_LOAD_RESULT(Ref<MapLoadResult> result)
    {
        var debugResult = MapLoadResult.Success;
        if (!debugResult.IsSuccess())
        {
            result.Set(debugResult);
        }
    }

    [System.Diagnostics.ConditionalAttribute("TL_DEBUG")]
    public static void ADD_ZOOM(ref float ret)
    {
        var zoom = 1f;
        // ret is overwritten with the negated zoom for scale 1, whatever the caller passed in.
        ret = -LanbevoUtil.CalcScale2Zoom(zoom);
    }

    /// <summary>
    /// Values act as row keys for the table; Create adds rows for only some of them.
    /// </summary>
    public enum Option
    {
        ShowGpsStatus,

        DebugTapMove,

        ClearDebugMove,

        GameServerUrl,

        Relocate,

        GpsUserEnabled,

        GpsStatus,

        GpsHorizontalAccuracy,

        GpsVerticalAccuracy,

        LoadResult,

        AdditionalZoom,
    }
}

/*
 * Builds a debug page that lists, for each API in DebugWebRescode.apiTable_, the rescodes it can
 * take, shown as toggles in one scroll table. API names appear in key order as header buttons, and
 * each button shows or hides only its own toggles. All toggles share one ToggleGroup that allows
 * switching off, so at most one is on; onTgl tracks it for the Clear button and the label refresh.
 * A collapsed section at the end lists every Rescode value that no API entry contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Web;
using UnityEngine;
using UnityEngine.UI;
using Rescode = Web.Rescode.Code;

public class CommonDebugWebError : DebugPage 
{
	/// <summary>
	/// Maps an API key to that API's toggle rows. Start fills it and Open reads it to show or hide
	/// the rows.
	/// </summary>
	private Dictionary<string, List<DebugScrollViewColumnToggle>> toggleTable_ = new Dictionary<string, List<DebugScrollViewColumnToggle>>();
	public CommonDebugWebError()
	{
	}
    
    public override string Name
    {
        get
        {
            return "通信エラー";
        }
    }
    
    public void Start()
    {
        Toggle onTgl = null;
        var tglGroup = this.gameObject.AddComponent<ToggleGroup>();
        tglGroup.allowSwitchOff = true;
        DebugScrollView table = DebugScrollView.Create(this.transform);
        DebugScrollViewColumnLabel label = table.ADD_LABEL("Rescode", () =>
        {
            int rescode = 0;
            return "Rescode {0}".Formats(rescode);
        });
        table.ADD_BUTTON("Clear", () =>
        {
            if (onTgl)
            {
                onTgl.isOn = false;
                onTgl = null;
            }
        });
        foreach(var apiTable in DebugWebRescode.apiTable_.OrderBy(x => x.Key))
        {
            string api = apiTable.Key;
            var openButton = table.ADD_BUTTON("{0}▼".Formats(apiTable.Key), () =>
            {
                Open(api);
            });
            openButton.LabelText.fontSize = 30;
            openButton.LabelText.alignment = TextAnchor.MiddleRight;
            List<DebugScrollViewColumnToggle> tglList = toggleTable_[api] = new List<DebugScrollViewColumnToggle>();
            foreach(Rescode rescode in apiTable.Value)
            {
                var tgl = table.ADD_TOGGLE(rescode.ToString());
                // Turning a toggle on records it as onTgl. Turning it off clears onTgl only if
                // onTgl still points at this toggle, so switching one toggle off never wipes a
                // different selection.
                tgl.Column.onValueChanged.AddListener((e) =>
                {
                    if(e)
                    {
                        onTgl = tgl.Column;
                    }
                    else if(onTgl == tgl.Column)
                    {
                        onTgl = null;
                    }
                    label.ReloadValue();
                });
                tgl.LabelText.fontSize = 24;
                tgl.Column.@group = tglGroup;
                tglList.Add(tgl);
                tgl.Tr.gameObject.SetActive(false);
            }
        }

        {
            var labels = new List<DebugScrollViewColumnLabel>();
            var labelHead = table.ADD_BUTTON("設定できないレスコード一覧▼", () =>
            {
                // Visibility follows the first label. With no labels the ?. gives null, so tf is
                // true and the loop does nothing.
                bool tf = labels.FirstOrDefault()?.Tr.gameObject.activeSelf != true;
                foreach (var x in labels)
                {
                    x.Tr.gameObject.SetActive(tf);
                }
            });
            labelHead.LabelText.fontSize = 30;
            foreach (Rescode rescode in EnumEx.GetValues<Rescode>().Where(IgnoreErrorRescode))
            {
                var label0 = table.ADD_LABEL(rescode.ToString());
                labels.Add(label0);
                label0.LabelText.fontSize = 24;
                label0.Tr.gameObject.SetActive(false);
            }
        }
    }

    private void Open(string key)
    {
        var tglList = toggleTable_[key];
        // The first row decides the result: if it is hidden, all rows are shown, otherwise all are
        // hidden.
        bool tf = tglList.First().Tr.gameObject.activeSelf != true;
        foreach (var x in tglList)
        {
            x.Tr.gameObject.SetActive(tf);
        }
    }
    
    private static bool IgnoreErrorRescode(Rescode rescode)
    {
        // A rescode counts as unsettable only when no API entry's list contains it.
        return !DebugWebRescode.apiTable_.Any((x)=> x.Value.Contains(rescode));
    }
}

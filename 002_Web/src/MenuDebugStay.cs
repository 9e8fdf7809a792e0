/// <summary>
/// On awake, adds map parameter, current location and suspended-data pages to the child
/// DebugHeader, searching inactive children as well.
/// </summary>
public class MenuDebugStay : SingletonBehaviour<MenuDebugStay>
{
	protected override void OnAwake()
	{
		base.OnAwake();

		var header = this.GetComponentInChildren<DebugHeader>(true);
		header.AddContent<MapStartUpParameterEditor>("マップパラメータ");
		header.AddContent<MenuDebugStartLocation>("現在地変更");
		header.AddContents("中断データ", typeof (DebugMapLocalSaveDataEditor));
	}
}

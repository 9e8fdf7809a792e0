/*
 * Places a skill-icon prefab under a RectTransform, sized to that rect, and fills it from a
 * coroutine. A null command hides the icon. Otherwise the code asks MenuImageManager for the
 * element and button-type image and waits until it is set before applying it.
 */
using UnityEngine;

public class MenuYaorozuDetailSkillIcon
{
	private MenuInstantiateObject instObj_;

	public MenuYaorozuDetailSkillIcon( Transform root )
	{
		// The constructor expects root to be a RectTransform; rect.rect.size sizes the instance.
		var rect = root as RectTransform;
		instObj_ = new MenuInstantiateObject( rect, SkillIconUtility.IconPrefab, "SkillIcon", rect.rect.size );
	}

	public void Setup( SkillCommandData data )
	{
		// アイコン取得に時間が掛かってしまうので、コルーチンで行う.
		var coroutine = instObj_.RootObject.AddComponent<MenuCoroutineComponent>();
		// Each call attaches a coroutine component to the icon's root object to run SetIcon with
		// the given data.
		coroutine.SetCoroutine( new MenuCoroutineFunc<SkillCommandData>( SetIcon, data ) );
	}
	
	private System.Collections.IEnumerator SetIcon( SkillCommandData data )
	{
		// オブジェクトの生成完了を待つ.
		var obj = instObj_.GetObject();

		if ( data == null )
		{
			obj.SetActive( false );
		}
		else
		{
			obj.SetActive( true );

			var skillIcon = Singleton<MenuImageManager>.Instance.GetIconSkill( data.Element, data.ButtonType,
				MenuImageLoadType.Sync);

			if(!skillIcon.IsSetImage)
			{
				// Waits across frames until the image manager reports the image as set.
				yield return new WaitUntil(()=>skillIcon.IsSetImage);
			}
			
			SkillIconUtility.SetIcon( obj.transform, skillIcon.Image );
		}

		yield return null;
	}
}

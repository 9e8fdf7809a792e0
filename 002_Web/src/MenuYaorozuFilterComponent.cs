/*
 * Builds the character filter under this object's child "Pos", with the other plate shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 全ての武将のフィルター
/// </summary>
public class MenuYaorozuFilterComponent : MenuFilterBase {
	public override void Initialize() {
		//コンポーネントが張り付いてるオブジェクトのPosがルートになります
		Transform root = transform.Find("Pos");
		Filter = new MenuYaorozuFilter(root,true);
	}
}

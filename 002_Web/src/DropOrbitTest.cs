/*
 * Each public method starts one WaitForSpawnDrop coroutine per child of targets_, all in the same
 * call. DoZenny passes zenny_ with no items, DoItem passes itemNum_ (0 to 2 in the Inspector) with
 * no zenny, and DoDrop passes both.
 */
using UnityEngine;

// ドロップのオービットを確認するためのテストスクリプト
public class DropOrbitTest : MonoBehaviour
{
	[SerializeField] private Transform targets_;
	[SerializeField] private DropEffectFactory dropEffectFactory_;

	[SerializeField, Range(0, 2)] private int itemNum_;
	[SerializeField] private int zenny_ = 100;

	public void DoZenny()
	{
		foreach(Transform t in targets_.GetChildren())
		{
			StartCoroutine(dropEffectFactory_.WaitForSpawnDrop(new BattleModelTransform(t), zenny_,0,false));
		}
	}
	public void DoItem()
	{
		foreach(Transform t in targets_.GetChildren())
		{
			StartCoroutine(dropEffectFactory_.WaitForSpawnDrop(new BattleModelTransform(t), 0, itemNum_,false));
		}
	}

	public void DoDrop()
	{
		foreach (Transform t in targets_.GetChildren())
		{
			StartCoroutine(dropEffectFactory_.WaitForSpawnDrop(new BattleModelTransform(t), zenny_, itemNum_,false));
		}
	}
}

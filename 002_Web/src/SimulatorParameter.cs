/*
 * Inspector-set inputs for a battle simulation: four player slots and four enemy slots by default,
 * and a run count of 1.
 */
using UnityEngine;

public class SimulatorParameter : MonoBehaviour
{
	[SerializeField]
	public BattleCharacterData[] Players = new BattleCharacterData[4];
	[SerializeField]
	public BattleCharacterData[] Enemies = new BattleCharacterData[4];
	[SerializeField]
	public int SimulationNum = 1;
}

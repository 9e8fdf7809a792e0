/*
 * Holds HimegamiData built from an id and command. ExecuteCutIn runs the HUD cut-in for that id
 * and command through RunStream, or skips it.
 */
using System.Collections;
using UnityEngine;

public class HimegamiCommand : RunningStream {

	public HimegamiData HimegamiData { get; private set; }

	public HimegamiCommand(int id, CommandData command) {
		this.HimegamiData = new HimegamiData(id, command);
	}

	public void ExecuteCutIn() {
		this.RunStream(()=>this.ExecuteHimegamiCutIn());
	}

	private IEnumerator ExecuteHimegamiCutIn() {
		yield return BattleHud.WaitForPlayCutinOrSkip(this.HimegamiData.ID, this.HimegamiData.Command);
	}
}

/*
 * Scene identifiers and a scene contract: entry returns a UniRx Unit observable, and exit returns
 * nothing.
 */
using System;
using UniRx;

namespace ResourceLoaders
{
    public enum MainScene
    {
        None,
        Title,
        Menu,
        Game,
        Setting,
        BattleTest,
        MapTest,
        ActionTest,
        SoundTest,
    }

	public interface IScene
	{
		IObservable<Unit> onEntry();
		void onExit();
	}
}

using System;
using UniRx;

namespace ResourceLoaders
{
    /// <summary>
    /// The scene before any main scene is loaded: entering and leaving it do nothing.
    /// </summary>
    public class NoneScene : IScene
    {
        public IObservable<Unit> onEntry()
        {
            return Observable.ReturnUnit();
        }

        public void onExit()
        {
        }
    }
}

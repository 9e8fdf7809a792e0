// Stand-in for UniRx.DisposableExtensions: AddTo disposes a subscription when a GameObject is destroyed.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            // In UniRx, AddTo also starts a watch when the GameObject is inactive and has never
            // been active, because OnDestroy may then never run; this stub adds no such watch, so
            // such a disposable is disposed only if OnDestroy does run.
            ObservableTriggerExtensions.GetOrAdd<ObservableDestroyTrigger>(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            return disposable.AddTo(gameObjectComponent == null ? null : gameObjectComponent.gameObject);
        }
    }
}

/*
 * Runs a request for the wide-area map's movement mesh without any menu blocking or indicator. The
 * constructor starts a coroutine that waits for Request and sets Finish in a finally block.
 * OnRequestBackword is overridden to end immediately, so error recovery does nothing here.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace Web {
    /// <summary>
    /// 広域地図の移動メッシュ
    /// </summary>
    public class MeshWebOperator<T> : BaseWebOperator<T>
      where T : new() {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MeshWebOperator(WebOperator.RequestMessage request)
            : base(request) {
            // The request starts as soon as the object is constructed; the subscription is not
            // stored.
            Observable.FromCoroutine(Update).Subscribe();
        }

        protected override IEnumerator OnRequestBackword() {
            yield break;
        }

        /// <summary>
        /// 通信アップデート
        /// </summary>
        IEnumerator Update() {
            try {
                yield return Request();
            } finally {
                Finish = true;
            }
        }
    }
}

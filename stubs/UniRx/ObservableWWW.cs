// Stand-in for UniRx.ObservableWWW: requests through the engine stand-in's WWW (HTTP, or a file read for file:// URLs),
// waited for in a dispatcher coroutine; a failure comes out as WWWErrorException.
extern alias Rx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using RxObservable = Rx::System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Request(() => new WWW(ToUrl(url), null, headers), progress, www => www.text);
        }

        public static IObservable<byte[]> GetAndGetBytes(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Request(() => new WWW(ToUrl(url), null, headers), progress, www => www.bytes);
        }

        public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Request(() => new WWW(ToUrl(url), null, headers), progress, www => www);
        }

        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Request(() => new WWW(ToUrl(url), postData, headers), progress, www => www.text);
        }

        public static IObservable<WWW> PostWWW(string url, byte[] postData, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Request(() => new WWW(ToUrl(url), postData, headers), progress, www => www);
        }

        /// A plain file path (the stand-in's streamingAssetsPath is a folder, not a URL as on the device) reads that file.
        static string ToUrl(string url)
        {
            return Path.IsPathRooted(url) ? new Uri(url).AbsoluteUri : url;
        }

        /// One request per subscription.
        static IObservable<T> Request<T>(Func<WWW> send, IProgress<float> progress, Func<WWW, T> selector)
        {
            return RxObservable.Create<T>(observer => Observable.FromCoroutine(() => Wait(send(), progress, selector, observer)).Subscribe(_ => { }, observer.OnError));
        }

        static IEnumerator Wait<T>(WWW www, IProgress<float> progress, Func<WWW, T> selector, IObserver<T> observer)
        {
            while (!www.isDone) yield return null;
            if (!string.IsNullOrEmpty(www.error))
            {
                observer.OnError(new WWWErrorException(www, www.text));
                yield break;
            }
            if (progress != null) progress.Report(1f);
            observer.OnNext(selector(www));
            observer.OnCompleted();
        }
    }
}

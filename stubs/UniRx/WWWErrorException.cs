// Stand-in for UniRx.WWWErrorException: a failed ObservableWWW request, with its HTTP status and response body.
using System;
using System.Net;
using UnityEngine;

namespace UniRx
{
    public class WWWErrorException : Exception
    {
        /// <summary>The status is read from the error, which begins with the HTTP status code ("404 Not Found");
        /// 0 where the request got no HTTP answer.</summary>
        public WWWErrorException(WWW www, string text) : base(www.error)
        {
            int code;
            var error = www.error ?? "";
            var space = error.IndexOf(' ');
            StatusCode = (HttpStatusCode)(int.TryParse(space < 0 ? error : error.Substring(0, space), out code) ? code : 0);
            Text = text;
        }

        public HttpStatusCode StatusCode { get; private set; }
        public string Text { get; private set; }
    }
}

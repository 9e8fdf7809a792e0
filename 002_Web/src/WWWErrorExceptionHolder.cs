/*
 * Base for the web error exceptions. It keeps the HTTP status and body text, either given directly
 * or copied from a WWWErrorException, and leaves ContentsRescode to subclasses. ToString prints
 * the rescode and the text on two lines.
 */
using System;
using System.Net;
using UniRx;

/// <summary> 通信エラーの内容を保持する例外の基底クラス </summary>
public abstract class WWWErrorExceptionHolder : Exception {
    public abstract int ContentsRescode { get; }

    protected WWWErrorExceptionHolder(HttpStatusCode statusCode, string text) {
        HttpStatusCode = statusCode;
        Text = text;
    }

    protected WWWErrorExceptionHolder(WWWErrorException value) {
        HttpStatusCode = value.StatusCode;
        Text = value.Text;
    }

    public HttpStatusCode HttpStatusCode { get; private set; }

    public string Text { get; private set; }

    public override string ToString() {
        return string.Format("rescode:{0}\ntext:{1}", ContentsRescode, Text);
    }
}

/*
 * Adds a retry operator for web observables. A WWWErrorException with HTTP status 408 or 504
 * (request or gateway timeout) lets the source be retried up to retryCount times. Any other such
 * error is rethrown and ends the sequence.
 */
using System;
using UniRx;

public static class WebOperatorEx
{
    public static IObservable<T> OnTimeOutRetry<T>(this IObservable<T> source, int retryCount)
    {
        return source.OnErrorRetry((WWWErrorException exception) =>
        {
            // タイムアウトの場合はリトライ
            if ((int)exception.StatusCode == 408
                || (int)exception.StatusCode == 504)
                return; // リトライ

            // それ以外の場合はエラーを返す
            throw exception;
        }, retryCount: retryCount);
    }
}

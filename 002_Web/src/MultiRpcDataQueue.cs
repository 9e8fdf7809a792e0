using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneRel;


//------------------------------------------------------------------
// マルチRPC通信用の蓄積データ管理クラス : キュー版.
//------------------------------------------------------------------
// キャッシュデータをユーザーIDをキーとして受け取り, 
// 必要であればコルーチンで待ってから, 
// キャッシュデータを受け取る.
//
// 特にキューなのでデータはひとつずつ取り出してゆくことを想定する.
//
// またResult受け取り数が限界 LimitSize に達していれば, 
// Pop数が増えるまで(もしくはクリアされるまで)受け取れない.
// LimitSize が -1 であれば上限なし.
//
public class MultiRpcDataQueue<T>
{
    /// <summary> 蓄積しているデータ数. </summary>
    public int Count { get { return queue_.Count; } }

    /// <summary> 中身が空かどうか. 何か保持してれば false. </summary>
    public bool Empty { get { return queue_.IsNullOrEmpty(); } }

    /// <summary> 保持可能な最大個数. </summary>
    public int LimitSize { get; private set; }

    /// <summary> 中身 読み出し専用 </summary>
    public IEnumerable<T> Contents { get { return queue_; } }


    /// <summary>
    /// A value of 0 or less means no limit, since Push only trims when LimitSize is positive.
    /// </summary>
    public MultiRpcDataQueue(int limitSize = -1)
    {
        LimitSize = limitSize;
    }

    //---------------------------------------------
    // State操作系
    //---------------------------------------------
    public virtual void Clear() { queue_.Clear(); }        
    public virtual void Push(T data)
    { 
        // When full, the oldest entries are dropped to make room, so Push never blocks. With
        // LimitSize 3 and 3 items, one is dequeued before the new one is added.
        while(0 < LimitSize && Count >= LimitSize) { queue_.Dequeue(); }
        queue_.Enqueue(data);
    }



    //---------
    // 取得系
    //---------
    
    /// <summary> ひとつ取ってくる. </summary>
    public T GetDataOrDefault() { return Empty ? default(T) : queue_.Dequeue(); }
    

    /// <summary>
    /// データが有れば受け取ってコルーチンから出てくる.
    /// timeOut < 0 なら無制限に待つ.
    ///                     
    /// result = RPC の結果. タイムアウトなど受け取れなかった場合には
    ///          T型のデフォルト値になる
    /// success = 結果の受け取りに成功したかどうか.
    ///           まだ長時間response がなかった場合に失敗 = false になる.
    ///          - サーバー側でタイムアウトするはずなので、通常は成功する.
    ///          - キャンセルがあれば失敗することはある.
    /// </summary>
    public IEnumerator WaitForRecieveData(Ref<bool> success, 
        Ref<T> result, float timeOut)
    {
        // RPCの結果, 返ってくるまで待つ. 
        var end = Time.realtimeSinceStartup + timeOut;
        // A negative timeOut disables the deadline because of the timeOut >= 0 check. With timeOut
        // 0 the wait ends on the first frame after the start time.
        yield return new WaitUntil(
            () => !Empty || timeOut >= 0 && Time.realtimeSinceStartup > end);

        // 回収する.
        success.Set(!Empty);
        // This runs after success is set, so success reflects whether an item was actually taken.
        // On timeout the result is default(T).
        result.Set(GetDataOrDefault()); //デフォルト値準備
    }
    
    //----
    // SUGER:
    /// <summary> essential中で使われる成功サクセス版. </summary>
    public IEnumerator WaitForRecieveData(Ref<T> result)
        { return WaitForRecieveData(null, result, -1) ; }

    /// <summary> result == T型に直接返す.</summary>
    public IEnumerator WaitForRecieveData(Ref<bool> success, 
        Ref<T> result, Func<bool> stop)
    {
        // RPCの結果, 返ってくるまで待つ. 
        yield return new WaitUntil(() => !Empty || stop()) ;
        
        // The sugar overload passes null for success, so the Set call here depends on how Ref
        // handles a null receiver.
        success.Set(!Empty);
        result.Set(GetDataOrDefault()); //デフォルト値準備
    }

    /// <summary> 
    /// Queueの状態の状態に応じて条件分岐する, タイムアウト付き.
    /// selector が trueになっていれば待ち続ける.
    /// </summary>
    public IEnumerator WaitWhileWithTimeOut(
        Func<MultiRpcDataQueue<T>, bool> selector, float timeOut)
    {
        // RPCの結果, 返ってくるまで待つ. 
        var end = Time.realtimeSinceStartup + timeOut;
        // A negative or zero timeOut makes the deadline already past, so this returns at its first
        // check.
        yield return new WaitWhile(() => 
            selector(this) && Time.realtimeSinceStartup < end);
    }
    
    /// <summary> 
    /// Queueの状態の状態に応じて条件分岐する, タイムアウト付き.
    /// selector が trueになったら処理を抜ける.
    /// </summary>
    public IEnumerator WaitUntilWithTimeOut(
        Func<MultiRpcDataQueue<T>, bool> selector, float timeOut)
    {
        // RPCの結果, 返ってくるまで待つ.
        var end = Time.realtimeSinceStartup + timeOut;
        // Strict > means the wait ends on the first frame that passes the deadline, not the frame
        // that reaches it.
        yield return new WaitUntil(() => 
            selector(this) || Time.realtimeSinceStartup > end);
    }



    //--------------------------------------
    // フィールド
    Queue<T> queue_ = new Queue<T>();  
}

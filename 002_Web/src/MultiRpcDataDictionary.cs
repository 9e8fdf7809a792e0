using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorneRel;

//------------------------------------------------------------------
// マルチRPC通信用の蓄積データ管理クラス : ディクショナリ版.
//------------------------------------------------------------------
// キー付きの蓄積データを管理する. 
// 特にユーザーIDなどをキーとし, サーバーレスポンスや RPC データを蓄積する.
// 
// 取り除く場合には一件ずつではなく, 条件式に合致した内容をまとめて取り除く.
//
// 条件式が一致する要素数を数えたり, 条件式に一致する蓄積データが
// あるかどうかを調べることができる.
//
public class MultiRpcDataDictionary<Key, Value>
{
    /// <summary> 蓄積しているデータ数. </summary>
    public int Count { get { return dictionary_.Count; } }

    /// <summary> 
    /// 中身が空かどうか. 
    /// 何か保持してれば false. 
    /// </summary>
    public bool Empty { get { return dictionary_.IsNullOrEmpty(); } }
    
    /// <summary> 中身 読み出し専用 </summary>
    public IEnumerable<KeyValuePair<Key, Value>> Contents { get { return dictionary_; } }

    //---------------------------------------------
    // 状態操作系
    //---------------------------------------------
    public virtual void Clear() { dictionary_.Clear(); }
    
    /// <summary> 条件式を満たすデータを取り除く. </summary>
    public virtual void RemoveAll(Func<Value, bool> predicate)
    {
        // Keys are copied to a list first because removing from a Dictionary while enumerating it
        // throws; the matching keys are collected, then removed.
        dictionary_.Where(i => predicate(i.Value))
            .Select(x => x.Key).ToList()
            .ForEach(key => dictionary_.Remove(key)) ; 
    }
    
    /// <summary> キー付きデータの追加. キーが重複していれば上書き. </summary>
    public virtual void Push(Key key, Value value) { dictionary_[key] = value; } 


    
    //---------------------------------------------
    // 取得系
    //---------------------------------------------
    
    /// <summary> 
    /// 一気に取ってくる. 
    /// currentで一気に取ってくるので、先頭から num 個のデータを取ってくる. 
    /// </summary>
    /// <remarks>
    /// LINQで良いのだが、__実装の意味や意図を明確にしたいため__こちらの実装.
    /// </remarks>
    protected virtual IEnumerable<Value> PopDatasImpl(int num)
    {  
        // Iterates over a snapshot of the keys, so the dictionary may change while the caller is
        // still consuming the iterator. Entries are only read here, never removed.
        foreach(var key in dictionary_.Keys.ToList())
        {       
            // Post-decrement checks the value before decrementing: with num = 2 the items at 2 and
            // 1 are yielded, then 0 stops. Zero or a negative num yields nothing.
            if (0 >= num--) { break; }
                
            // Reads at yield time, so a key removed after the snapshot would throw
            // KeyNotFoundException.
            var value = dictionary_[key]; //prefetch
            yield return value;            
        }
    } 
    
    /// <summary> rawな配列を一気に取ってくる. </summary>
    public virtual Value[] PopAllDatas() 
    { 
        // データが入ってないなら空配列を返せば良い.
        if (dictionary_.IsNullOrEmpty()) { return ArrayEmpty<Value>.empty_; }

        // 渡した後はクリアしておく. return <= clear の順番だとダメ.
        var results = dictionary_.Values.ToArray();   
        // The values are copied to an array before clearing, so the returned results survive the
        // Clear.
        dictionary_.Clear();
        return results;
    }


    public virtual bool ContainsKey(Key key) { return dictionary_.ContainsKey(key); }

    /// <summary> 条件式を満たす出力がひとつでもあるかどうか. </summary>
    public virtual bool ContainsValue(Func<Value, bool> predicate)
    {
        // An empty dictionary gives false without calling the predicate.
        return dictionary_.Values.Any(x => predicate(x)); 
    }

    
    
    
    //---------------------------------------------
    // ディクショナリ
    Dictionary<Key, Value> dictionary_ = new Dictionary<Key, Value>(); 
}

/*
 * Stores named integer variables in a dictionary, clamping stored values to zero or more, and
 * publishes changes through a UniRx Subject. SetValue and AddValue compute the before and after
 * values; when the change is the caller's own (isMine) and the value actually changed, they emit a
 * ValueChangeData and request a local map save. Restore and ReplaceBy load cached values directly,
 * with no events and no clamping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using NorneRel;

[Serializable]
public struct ValueChangeData
{
    public enum Type
    {
        Set = 0,    // 指定した値に変更する
        Add = 1,    // その時点に値を加算する
        Remove = 2, // その時点に値を除去する
    }

    [SerializeField] public Type type_;
    [SerializeField] public string id_;
    [SerializeField] public int before_;
    [SerializeField] public int value_;

    public ValueChangeData(ValueChangeData.Type type, string id, int before, int value)
    {
        type_ = type;
        id_ = id;
        before_ = before;
        value_ = value;
    }

    /// <summary>
    /// Set returns value_, and Add returns before_ + value_ (before 3, value 2 gives 5). Remove and
    /// any other type fall through to -1.
    /// </summary>
    public int AfterValue()
    {
        switch (type_) {
        case Type.Set : return value_;
        case Type.Add : return before_ + value_;
        }

        return -1;
    }

    public override string ToString()
    {
        return "type:{0}, id:{1}, before:{2}, value:{3}".Formats(type_, id_, before_, value_);
    }
}

/// <summary>
/// 変数情報そのもの
/// </summary>
public class VariableData
{
    private Dictionary<string, int> Variables { get; set; }
    private Subject<ValueChangeData> onValueSet_ = new Subject<ValueChangeData>();

    public VariableData()
    {
        Variables = new Dictionary<string, int>();
    }

    public System.IObservable<ValueChangeData> OnValueSetAsObservable()
    {
        return onValueSet_.AsObservable();
    }

    /// <summary> ハッシュテーブルなので順番はないことに注意 </summary>
    public IEnumerable<KeyValuePair<string, int>> GetVariables()
    {
        foreach (var p in Variables) {
            yield return p;
        }
    }
    
    /// <summary> 変数テーブルの keys を返す </summary>
    public IEnumerable<string> GetKeys()
    {
        if (Variables == null) return ArrayEmpty<string>.empty_;
        return Variables.Keys;
    }

    public int GetValueOrDefault(string id)
    {
        int value = 0;
        // TryGetValue writes 0 on a miss, so a missing id reads as 0; a null id throws
        // ArgumentNullException from the dictionary.
        Variables.TryGetValue(id, out value);
        return value;
    }

    public bool TryGetValue(string id, out int res)
    {
        return Variables.TryGetValue(id, out res);
    }

    /// <summary> 変数に値をセットする </summary>
    private bool SetValueImpl(string id, int value, out int after)
    {
        bool exist = Variables.ContainsKey(id);

        // Negative values are stored as 0. The return value tells whether the id existed before
        // the call, not whether the value changed.
        value = Mathf.Max(0, value);
        if (exist) {
            Variables[id] = value;
        } else {
            Variables.Add(id, value);
        }
        after = value;
        return exist;
    }

    public virtual bool SetValue(string id, int value, bool isMine = true)
    {
        int  before = GetValueOrDefault(id);
        int  after;
        bool exist = SetValueImpl(id, value, out after);
        // No event or save happens when the stored value is unchanged, for example when setting 0
        // on a missing id (before 0, after 0).
        if (isMine && before != after) {
            // 反応
            onValueSet_.OnNext(new ValueChangeData(ValueChangeData.Type.Set, id, before, value));

            MapBody.RequestLocalSave();
        }
        return exist;
    }

    public virtual bool AddValue(string id, int value, bool isMine = true)
    {
        int  before = GetValueOrDefault(id);
        int  after;
        // The sum is clamped, so with before 3 and value -5 the stored value becomes 0, and the
        // event carries the actual change after - before = -3.
        bool exist = SetValueImpl(id, before + value, out after);
        if (isMine && before != after) {
            // 反応
            onValueSet_.OnNext(new ValueChangeData(ValueChangeData.Type.Add, id, before, after - before));

            MapBody.RequestLocalSave();
        }
        return exist;
    }

    public virtual bool RemoveVariable(string id, bool isMine = true)
    {
        // Empty or null ids return false. For a valid id, the event is emitted before removal,
        // even if the id is absent (before reads as 0), and no local save is requested.
        if (IsValidVariableId(id)) {
            if (isMine) {
                // 反応
                onValueSet_.OnNext(new ValueChangeData(ValueChangeData.Type.Remove, id, GetValueOrDefault(id), 0));
            }

            return Variables.Remove(id);
        }
        return false;
    }

    /// <summary> 変数が指定の値以上になっているかどうか </summary>
    public bool IsVariableReachTo(string id, int value)
    {
        // A missing variable counts as not reached, even when value is 0 or less.
        if(!Variables.ContainsKey(id)) {
            return false;
        }

        return Variables[id] >= value;
    }

    public bool HasVariable(string id)
    {
        return IsValidVariableId(id) ? Variables.ContainsKey(id) : false;
    }

    public static bool IsValidVariableId(string id)
    {
        return !string.IsNullOrEmpty(id);
    }

    // 復元
    public static VariableData Restore(List<MapVariableCacheData> cache)
    {
        var ret = new VariableData(); 
        // Values are assigned without clamping or events, and a later entry with the same Id
        // overwrites an earlier one.
        foreach (var p in cache) {
            ret.Variables[p.Id] = p.Value;
        }

        return ret;
    }

    // 置き換え
    public void ReplaceBy(List<MapVariableCacheData> cache)
    {
        // Unlike Restore, this keeps the same object, so existing OnValueSetAsObservable
        // subscribers stay attached; no events fire for the replaced values.
        Variables.Clear();
        foreach (var p in cache) {
            Variables[p.Id] = p.Value;
        }
    }
}

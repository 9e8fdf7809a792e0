/*
 * Edits a fixed set of assist characters by id. Each child of the scroll view's content is one
 * column, holding an InputField, a Name text and a DeleteBtn. OnAwake sizes the data array to the
 * column count, wires every column and sets each to id 0. Init then copies ids into the columns by
 * position. Every edit reloads that slot's character and refreshes its name label. AssistList
 * returns the loaded entries and leaves out empty slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BattleStartupAssistSetting : SingletonBehaviour<BattleStartupAssistSetting>
{
    GameObject[] cachedColumns_;

    CachedComponentFinder<ScrollRect> cachedScrollRect_ = new CachedComponentFinder<ScrollRect>(string.Empty);

	public List<AssistCharacterData> AssistList
    {
        get
        {
            // Null slots are dropped, so positions in the returned list need not match column
            // positions.
            return assistCharacters_.Where(x => null != x).ToList();
        }
    }

    private ScrollRect Scroll
    {
        get
        {
            return cachedScrollRect_.GetComponentInChildren(transform);
        }
    }

    private GameObject[] Columns
    {
        get
        {
            // Read once and cached, so children added to the content later are not picked up.
            return cachedColumns_ ?? (cachedColumns_ = Scroll.content.GetChildren().Select(t => t.gameObject).ToArray());
        }
    }

    private AssistCharacterData[] assistCharacters_
    {
        get;
        set;
    }

    public void Init(List<int> assistIdList)
    {
        // Each id goes to the column at its list position, and SetAssistId skips any position
        // outside the column range.
        foreach (var v in assistIdList.SelfOrEmpty().TakeOrDefault(Columns.Length).Select((v, i) => new { v, i }))
        {
            this.SetAssistId(v.i, v.v);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // The array must exist before SetAssistId runs below, because OnChangeAssistChara indexes
        // into it.
        this.assistCharacters_ = new AssistCharacterData[Columns.Length];
        foreach (var v in Columns.Select((v, i) => new { v, i }))
        {
            this.SetupColumn(v.v, v.i);
            this.SetAssistId(v.i, 0);
        }
    }

    private void SetAssistId(int index, int id)
    {
        if (index < 0 || Columns.Length <= index)
        {
            return;
        }
        OnChangeAssistChara(index, id, Columns[index]);
    }

    private void SetupColumn(GameObject column, int index)
    {
        var input = column.GetComponentInChildren<InputField>();
        // Typed text goes through ParseOrDefault with 0 as the fallback, and the column's own
        // index is captured for the handler.
        input.onValueChanged.AddListener(str => OnChangeAssistChara(index, str.ParseOrDefault(0), column));
        // Delete writes "0" into the field, which fires onValueChanged and reloads the slot just
        // like a typed id.
        column.GetChildComponent<Button>("DeleteBtn").onClick.AddListener(() => input.text = 0.ToString());
    }

    private void OnChangeAssistChara(int index, int id, GameObject column)
    {
        if (this.assistCharacters_[index].N(true, x => x.MasterData.Id != id))
        {
            this.assistCharacters_[index] = AssistCharacterData.Load(id);
        }
        var data = this.assistCharacters_[index].N(x => x.MasterData);
        var nameText = column.GetChildComponent<Text>("Name");
        nameText.text = data.N("not found", d => d.Name);
        // A missing character shows "not found" in red, and a found one shows its name in black.
        nameText.color = data == null ? Color.red : Color.black;
        // Writing the text can fire onValueChanged again. For example, typing "07" becomes "7",
        // which re-enters this method with id 7.
        column.GetComponentInChildren<InputField>().text = id.ToString();
    }
}

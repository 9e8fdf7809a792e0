/*
 * Shows one quest's master data on a two-line label and keeps a button; Setup stores the data and
 * writes the text, and Start wires the click handler. Both child lookups go through cached finders
 * on this transform.
 */
using UnityEngine;
using UnityEngine.UI;


public class EditorQuestInfo : MonoBehaviour
{
    public QuestMasterData masterData_;

    CachedComponentFinder<Text> cachedText_ = new CachedComponentFinder<Text>("Text");
    CachedComponentFinder<Button> cachedBtn_ = new CachedComponentFinder<Button>(string.Empty);
    Text Description { get { return cachedText_.GetComponent(transform); } }
    public Button Btn { get { return cachedBtn_.GetComponent(transform); } }

    public void Setup(QuestMasterData data)
    {
        masterData_ = data;
        // For id 7 and difficulty 3 the first line reads "id=0007 , difficulty=03"; wider numbers
        // are printed in full.
        var id = string.Format("id={0:D4}", data.id_);
        var name = string.Format("{0}", data.name_);
        var difficulty = string.Format("difficulty={0:D2}", data.difficulty_);
        Description.text = id + " , " + difficulty + "\n" + name;
    }

    void Start()
    {
        Btn.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
    }
}

/*
 * Wraps a UI transform that shows one mission's title, description, progress bar and counter, and
 * looks each widget up by a path relative to that transform once, at construction. A null title,
 * description or counter path leaves that field null. The public Setup asks MissionAchieveJudge
 * for the current amount and passes it with the master data to the protected Setup, which fills
 * the texts and drives the bar. The static helpers format counters and pick state and type labels
 * for other mission windows. Subclasses override Setup and SetActive to add stamps, buttons or
 * different visibility rules.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapMissionColumn
{
    protected Transform Parent { get; private set; }
    protected TextMeshProUGUI title_;
    protected TextMeshProUGUI description_;

    protected Slider progressBar_;
    protected Transform progressBarParent_;
    protected TextMeshProUGUI counter_;

    public MapMissionColumn(
        Transform tr,
        string titlePath,
        string contentPath,
        string barPath,
        string sliderPathFromBar,
        string counterPath)
    {
        Parent = tr;
        Set(out title_, titlePath);
        Set(out description_, contentPath);
        // The bar's parent is resolved under Parent, and the slider is then searched under that
        // bar, so sliderPathFromBar is relative to the bar and not to Parent.
        progressBarParent_ = barPath.N(s => Parent.Find(s));
        progressBar_ = progressBarParent_.N(p => progressBarParent_.GetChildComponentOrDefault<Slider>(sliderPathFromBar));
        Set(out counter_, counterPath);
    }

    protected string Title
    {
        set
        {
            title_.N(t => t.text = value);
        }
    }

    protected string Content
    {
        set
        {
            description_.N(d => d.text = value);
        }
    }

    protected string Count
    {
        set
        {
            counter_.N(c => c.text = value);
        }
    }

    protected void Set<T>(out T component, string path) where T : Component
    {
        // A null path skips the lookup and stores null; otherwise the component is searched along
        // the path under Parent.
        component = path == null ? null : Parent.GetChildComponentOrDefault<T>(path);
    }

    protected void Set<T>(out T component) where T : Component
    {
        component = Parent.GetComponent<T>();
    }

    public virtual void Setup(MissionData data, QuestGameData game)
    {
        Setup(data.MasterData, MissionAchieveJudge.GetAmountOf(data.MasterData, game));
    }

    protected virtual void Setup(MissionMasterData data, int progress)
    {
        Title = data.Name;
        Content = data.Description;

        // With ShowProgress on, the counter shows progress against ClearConditionThreshold.
        if (data.ShowProgress)
        {
            var num = progress;
            var den = data.ClearConditionThreshold;
            Count = GetCountText(data.ClearType, num, den);
            // The bar moves only when a slider exists and the threshold is positive, which keeps a
            // zero threshold out of the division; in that case the bar keeps whatever active state
            // it already had.
            if (progressBar_ != null && den > 0)
            {
                progressBarParent_.gameObject.SetActive(true);
                // Multiplying by 1.0f forces float division: 3 of 5 gives 0.6, where integer
                // division would give 0.
                progressBar_.value = (1.0f * num / den);
            }
        }
        else
        {
            // Without ShowProgress, the counter is blanked and the bar's parent is hidden.
            Count = string.Empty;
            progressBarParent_.N(g => g.gameObject.SetActive(false));
        }
    }

    public virtual void SetActive(bool enable)
    {
        Parent.gameObject.SetActive(enable);
    }

    /// <summary>
    /// PurifyPoint and Zenny show the raw amount. Every other type shows "amount/threshold" with
    /// the amount capped, so 7 and 5 give "5/5" and 3 and 5 give "3/5".
    /// </summary>
    public static string GetCountText(MissionClearType type, int numerator, int denominator)
    {
        switch (type)
        {
            case MissionClearType.PurifyPoint:
            case MissionClearType.Zenny:
                return numerator.ToString();
            default:
                return string.Format("{0}/{1}", Mathf.Min(denominator, numerator), denominator);
        }
    }

    /// <summary>
    /// Only Achieved and Replaced produce a localized message; Updated and any other state give an
    /// empty string.
    /// </summary>
    public static string GetStateText(MissionState state)
    {
        switch (state)
        {
            case MissionState.Achieved:
                return "MissionAchievedMessage".ToMixed();
            case MissionState.Replaced:
                return "MissionReplacedMessage".ToMixed();
            case MissionState.Updated:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Each known mission type maps to a MixedTextMasterData key; an unknown type gives an empty
    /// string.
    /// </summary>
    public static string GetTypeText(MissionType type)
    {
        switch (type)
        {
            case MissionType.Clear:
                return MixedTextMasterData.GetValue("MapClearMission");
            case MissionType.Free:
                return MixedTextMasterData.GetValue("MapFreeMission");
            case MissionType.Main:
                return MixedTextMasterData.GetValue("MapMainMission");
            default:
                return string.Empty;
        }
    }
}

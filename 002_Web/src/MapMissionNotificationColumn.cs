/*
 * Runs the animated column for one mission notice. The base class fills the shared title, bar and
 * count, and this class adds the situation and condition-type text. Show is a coroutine: it fills
 * the texts, hides the stamp, plays a sound chosen by state, and triggers "In" until the "Show"
 * state is reached. For achievements it then plays the stamp the same way, waits the given time,
 * and finally triggers "Out" until "Hide".
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class MapMissionNotificationColumn : MapMissionColumn
{
    TextMeshProUGUI situation_;
    TextMeshProUGUI type_;

    Animator animator_;
    Animator stampAnimator_;

    public MapMissionNotificationColumn(Transform parent) : base(parent, "AchievementBar/Achievement/TextAchievement", null, "AchievementBar/Bar", "Slider", "AchievementBar/Achievement/CountAchievement/TextCount")
    {
        Set(out type_, "Base/MissionSituation/TextClearConditions");
        Set(out stampAnimator_, "AchievementGroup");

        Set(out situation_, "Base/MissionSituation/TextMissionSituation");
        Set(out animator_);
    }

    string Situation
    {
        get
        {
            return situation_ == null ? string.Empty : situation_.text;
        }
        set
        {
            if(situation_ != null)
            {
                situation_.text = value;
            }
        }
    }

    string Type
    {
        set
        {
            if(type_ != null)
            {
                type_.text = value;
            }
        }
    }

    void Setup(MapMissionNotification.NotifMissionInfo data)
    {
        Setup(data.mission_.MasterData, data.progress_);
        Situation = GetStateText(data.state_);
        Type = GetTypeText(data.mission_.Type);
    }

    /// <summary>
    /// Hides the base static version: New gets the add-mission message, and every other state falls
    /// back to the base class text.
    /// </summary>
    static new string GetStateText(MissionState state)
    {
        if(state == MissionState.New)
            return MixedTextStringEx.ToMixed("MissionAddMessage");
        else
            return MapMissionColumn.GetStateText(state);
    }

    public IEnumerator Show(MapMissionNotification.NotifMissionInfo data, float time)
    {
        Setup(data);
        // The stamp is hidden on every Show, so it only reappears through PlayShow for the
        // Achieved state.
        stampAnimator_.N(s => s.gameObject.SetActive(false));
        
        if(data.state_ == MissionState.Replaced || data.state_ == MissionState.New)
            AudioManager.PlaySe(Se.SMissionpopup);
        else if(data.state_ == MissionState.Updated)
            AudioManager.PlaySe(Se.SMissioninfo);
        else if(data.state_ == MissionState.Achieved)
            AudioManager.PlaySe(Se.SMissionclear);

        yield return PlayShow(animator_);

        if(data.state_ == MissionState.Achieved)
        {
            yield return PlayShow(stampAnimator_);
        }

        yield return new WaitForSeconds(time);
        yield return Play(animator_, "Out", "Hide");
    }

    IEnumerator PlayShow(Animator animator)
    {
        // The object is activated before triggering, because an inactive Animator never reaches
        // the awaited state.
        if(!animator.gameObject.activeSelf)
        {
            animator.gameObject.SetActive(true);
        }

        yield return Play(animator, "In", "Show");
    }

    IEnumerator Play(Animator animator, string trigger, string state)
    {
        // A null animator ends the wait at once.
        if(animator == null) yield break;
        animator.SetTrigger(trigger);
        // Waiting one frame gives the animator time to act on the trigger before IsState is
        // polled.
        yield return null;
        yield return new WaitUntil(() => animator.IsState(state));
    }
}

/*
 * Drives one floating skill-name label. Initialize places it once from the avatar's base position.
 * Play restarts the display by stopping any running coroutine, setting the text, firing In,
 * waiting the given seconds, then firing Out.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BattleSkillText : MonoBehaviour {
    CachedComponentFinder<RectTransform> cachedRectTransform_ = new CachedComponentFinder<RectTransform>();
    RectTransform CachedRect => cachedRectTransform_.GetComponentInChildren(transform);

    CachedComponentFinder<Animator> cachedAnim_ = new CachedComponentFinder<Animator>("SkillNameAnime");
    Animator CachedAnim => cachedAnim_.GetComponent(transform);

    CachedComponentFinder<TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TextMeshProUGUI>();
    TextMeshProUGUI CachedText => cachedText_.GetComponentInChildren(transform);

    public void Initialize(BattleAvatar<BattleAvatarModel> avatar, RectTransform parent, Camera fieldCamera, Camera hudCamera) {
        SetPosition(avatar.Model.BasePosition, parent, fieldCamera, hudCamera);
    }
    
    IEnumerator OnSkill(string text, float time) {
        CachedText.text = text;
        CachedAnim.SetTrigger("In");

        // 表示時間分待つ
        yield return new WaitForSeconds(time);

        CachedAnim.SetTrigger("Out");
    }

    public void Play(string text, float time) {
        // Stopping the earlier run keeps its pending Out trigger from cutting the new name short.
        StopAllCoroutines();
        StartCoroutine(OnSkill(text, time));
    }
    
    void SetPosition(Vector3 position, RectTransform parent, Camera fieldCamera, Camera hudCamera) {
        var screenPos = fieldCamera.WorldToScreenPoint(position);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, hudCamera, out localPos);
        // The x position is clamped to at least offsetMin.x. For example, with offsetMin.x at
        // -100, a computed x of -150 becomes -100, while -80 stays -80.
        localPos.x = Mathf.Max(CachedRect.offsetMin.x, localPos.x);
        CachedRect.anchoredPosition = localPos;
    }
}

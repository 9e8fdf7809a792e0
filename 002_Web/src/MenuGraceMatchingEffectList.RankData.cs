/*
 * Holds a grace effect that has no range or value, only a count of matching graces. It draws that
 * count as one right-aligned line, and only when the count is above zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class MenuGraceMatchingEffectList
{
  public class RankData : Data
  {
    public RankData(GraceEffect id) : base(id)
    {
      Rank = 0;
    }

    /// <summary>
    /// Raised by one for each matching grace that carries this effect. If it stays at zero,
    /// CreateMessage draws nothing.
    /// </summary>
    public int Rank { get; set; }

    public override void CreateMessage(Transform parent, GameObject rageOrg, GameObject effectOrg, string effectMsg)
    {
      if (Rank > 0)
      {
        RectTransform effectRT = effectOrg.transform as RectTransform;

        // 文章を改行してWeight部分に被らないような空オブジェクトを生成
        GameObject blank = new GameObject("BlankObject");
        // The blank copies the template's local position, scale and size. It is parented before
        // the message object is created, so it comes first among the new children.
        RectTransform blankRt = blank.AddComponent<RectTransform>();
        blankRt.SetParent(parent);
        blankRt.localPosition = new Vector3(effectRT.localPosition.x, effectRT.localPosition.y, effectRT.localPosition.z);
        blankRt.localScale = new Vector3(effectRT.localScale.x, effectRT.localScale.y, effectRT.localScale.z);
        blankRt.sizeDelta = new Vector2(effectRT.sizeDelta.x, effectRT.sizeDelta.y);
        ContentSizeFitter blankCsf = blank.AddComponent<ContentSizeFitter>();
        blankCsf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        blankCsf.verticalFit = ContentSizeFitter.FitMode.Unconstrained;

        // メッセージを表示する物体を生成
        GameObject messageObject = MenuInstantiateObject.Instantiate(parent, effectOrg, "GraceEffectObject");

        // メッセージを設定
        TextMeshProUGUI messageTxt = messageObject.GetComponent<TextMeshProUGUI>();
        // The format receives Rank as its first argument, so with Rank 2 a placeholder {0} becomes
        // 2.
        messageTxt.text = string.Format(effectMsg, Rank);
        messageTxt.alignment = TextAlignmentOptions.Right;
      }
    }
  }
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Picks the layout spacing from the number of line breaks in the text, refreshed whenever the text
/// changes.
/// </summary>
public class AutoLayoutTextSpacing : MonoBehaviour
{
  [SerializeField]
  private VerticalLayoutGroup verticalLayout_;
  [SerializeField]
  private Text text_;

  [SerializeField]
  private float columnSpacing1_;
  [SerializeField]
  private float columnSpacing2_;
  [SerializeField]
  private float columnSpacing3_;

  private float[] spacingTbl_;

  private void Start()
  {
    // Index 0 is one line, 1 is two lines, 2 is three lines; text with three or more line breaks
    // uses the last entry of this table.
    spacingTbl_ = new float[]
    {
      columnSpacing1_,
      columnSpacing2_,
      columnSpacing3_
    };

    string oldText = text_.text;

    // Polls every frame because the text component gives no change event here.
    this.UpdateAsObservable().Where(_ => oldText != text_.text)
      .Subscribe(_ =>
    {
      oldText = text_.text;
      SetSpacing(oldText);
    });

    SetSpacing(oldText);
  }

  private void SetSpacing(string text)
  {
    // Only '\n' is counted; lines wrapped by width do not change the spacing.
    int id = text.ToList().Where(c => c.Equals('\n')).Count();
    verticalLayout_.spacing = spacingTbl_[Mathf.Min(id, spacingTbl_.Length - 1)];
  }
}

/*
 * Shows a one-button dialog titled from master text. isShowing_ blocks a second open until the
 * coroutine has waited on the dialog and cleared the flag.
 */
using System.Collections;
using UnityEngine;

public class MenuGraceMatchingEffective : MonoBehaviour
{
  private bool isShowing_ = false;

  public void Show()
  {
    if (isShowing_)
      return;

    isShowing_ = true;

    StartCoroutine(ShowCoroutine());
  }

  IEnumerator ShowCoroutine()
  {
    isShowing_ = true;

    string title = MixedTextMasterData.GetValue("MenuGraceEffectiveDialog");
    string content = "表示内容の仕様自体が決まっていない";
    yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, content, null, null);

    isShowing_ = false;
  }
}

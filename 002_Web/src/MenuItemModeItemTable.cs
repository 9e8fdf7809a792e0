/*
 * Shows the material list mode. ProcInitialize creates an empty object under the parent, adds a
 * MenuItemTable with its title and registers the back action. FadeIn and FadeOut toggle the
 * table's header and wait until its animator reaches Show or Hide. Update does nothing in this
 * mode.
 */
using System.Collections;
using UnityEngine;

public class MenuItemModeItemTable : MenuItemModeBase {
  GameObject dialogObj_ = null;
  MenuItemTable table_ = null;

  public MenuItemModeItemTable(Transform parent) :
  base(parent) {
  }

  protected override IEnumerator ProcInitialize() {
    dialogObj_ = new GameObject("MapAllItemListDialogObject");
    dialogObj_.transform.SetParent(parent_);
    // Zero local position and unit scale place the new object on the parent without any offset or
    // scaling.
    dialogObj_.transform.localPosition = Vector3.zero;
    dialogObj_.transform.localScale = Vector3.one;
    table_ = dialogObj_.AddComponent<MenuItemTable>();
    table_.Title.text = MixedTextMasterData.GetValue("MenuTitleMaterialSelect");
    MenuManager.RegisterBackButtonAction(action_);
    yield return null;
  }

  public override void Update() {
  }

  public override IEnumerator FadeIn() {
    // Waiting for table_ covers the frames before the ProcInitialize coroutine has created it.
    yield return new WaitWhile(() => { return table_ == null; });
    table_.Milestone.SetActive(true);
    yield return new WaitWhile(() => { return table_.Milestone.Animator.IsName(0, "Show") == false; });
  }

  public override IEnumerator FadeOut() {
    yield return new WaitWhile(() => { return table_ == null; });
    table_.Milestone.SetActive(false);
    yield return new WaitWhile(() => { return table_.Milestone.Animator.IsName(0, "Hide") == false; });
  }
}

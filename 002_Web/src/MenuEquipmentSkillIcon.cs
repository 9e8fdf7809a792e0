/*
 * Places a skill icon from the shared prefab under a parent rect and fills it in asynchronously.
 * SetIcon attaches a coroutine that hides the icon when the data is null. Otherwise it makes the
 * image transparent, requests the skill image by element and button type, waits until that image
 * is set, applies it and restores the prefab's default color.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MenuEquipmentSkillIcon {
  MenuInstantiateObject instObj_;
  Transform icon_;

  public MenuEquipmentSkillIcon(RectTransform parent) {
    instObj_ = new MenuInstantiateObject(parent,
        SkillIconUtility.IconPrefab, "SkillIcon", parent.rect.size);

    icon_ = instObj_.GetObject().transform;
  }

  public void SetIcon(SkillCommandMasterData cmdData) {
    MenuCoroutineComponent cor = instObj_.RootObject.AddComponent<MenuCoroutineComponent>();
    cor.SetCoroutine(new MenuCoroutineFunc<Transform, SkillCommandMasterData>(SetIcon, icon_, cmdData));
  }

  System.Collections.IEnumerator SetIcon(Transform root,
      SkillCommandMasterData data) {
    if (data == null) {
      root.gameObject.SetActive(false);
      yield return null;
      yield break;
    }
    SkillIconUtility.ImageBundle image = new SkillIconUtility.ImageBundle(root);
    // The image stays transparent while loading, so the old sprite is not shown until the new one
    // is applied.
    image.iconImage_.color = Color.clear;
    root.gameObject.SetActive(true);

    MenuImageHolderData skillIcon = Singleton<MenuImageManager>.Instance.GetIconSkill(
        data.Element, data.buttonType_, MenuImageLoadType.Sync);
    // The coroutine waits only when the image manager has not yet filled the image, even though a
    // Sync load type is requested.
    if (skillIcon.IsSetImage == false) {
      yield return new WaitUntil(() => { return skillIcon.IsSetImage; });
    }

    SkillIconUtility.SetIcon(root, skillIcon.Image);

    // The color, including alpha, is copied back from the prefab's own image, which undoes the
    // clear set above.
    SkillIconUtility.ImageBundle defImg = SkillIconUtility.GetPrefabImageBundle();
    image.iconImage_.color = defImg.iconImage_.color;

    yield return null;
  }
}

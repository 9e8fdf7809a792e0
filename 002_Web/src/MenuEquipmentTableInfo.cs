/*
 * Serves as the base for equipment table entries, pairing a parent transform with an equipment
 * info. Subclasses call CreateObject to instantiate their visual under that parent. RootObject
 * dereferences the created object, so it must only be read after CreateObject, while GetObject
 * returns null before that call.
 */
using UnityEngine;

// テーブルインフォベースクラス
public abstract class MenuEquipmentTableInfo {
  Transform parent_ = null;
  MenuInstantiateObject object_;

  public MenuEquipmentTableInfo(Transform parent, MenuEquipmentInfo equipmentInfo) {
    parent_ = parent;
    EquipmentInfo = equipmentInfo;
  }

  public MenuEquipmentInfo EquipmentInfo { get; private set; }

  public UnityEngine.GameObject RootObject { get { return object_.RootObject; } }

  protected void CreateObject(GameObject origin, string name, Vector2 size) {
    object_ = new MenuInstantiateObject(parent_, origin, name, size);
    GameObject go = object_.GetObject();
    go.SetActive(true);
    // Every Graphic in the new entry stops taking raycasts, so none of the entry's images or texts
    // receive pointer input.
    UnityEngine.UI.Graphic[] graphics = go.GetComponentsInChildren<UnityEngine.UI.Graphic>();
    foreach (var g in graphics) {
      g.raycastTarget = false;
    }
  }

  public GameObject GetObject() {
    if (object_ == null) { return null; }
    return object_.GetObject();
  }
}

/// <summary>
/// Wraps a MenuEquipmentData in the attach-object base, which EquipmentData reads and
/// SetEquipmentData sets.
/// </summary>
public class MenuEquipmentInfo : MenuDataAttachObject<MenuEquipmentData> {
  public MenuEquipmentInfo() { }
  public MenuEquipmentData EquipmentData {
    get { return Data; }
  }
  public void SetEquipmentData(MenuEquipmentData equipmentData) {
    SetData(equipmentData);
  }
}

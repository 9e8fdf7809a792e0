/*
 * Returns the skill button prefab for a skill command. Each combination of element and button type
 * is loaded once and cached in a list that is searched linearly. A null command gets a blank
 * prefab loaded in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;


public class MenuYaorozuPartySkillButton
{
  public MenuYaorozuPartySkillButton()
  {
    blank_  = ResourceLoader.Load<GameObject>(PATH_NULL, ResourceLoader.DataFolder.Root);
    buffer_ = new List<Impl>();

    return ;
  } // MenuYaorozuPartySkillButton()


  // スキルのゲームオブジェクトを返す
  public GameObject GetSkill(SkillCommandData commandData)
  {
    // 指定したスキルが存在しない場合は空白用のスキルを
    if(commandData == null) {
      return blank_;
    }
    // The cache key is the pair of Element and ButtonType. On a miss, the file name is the
    // BtnCommandSkill prefix followed by the ButtonType and then the Element enum names.
    Impl impl = buffer_.Find(
      info => info.element_   == commandData.Element &&
              info.buttonType_ == commandData.ButtonType
    );

    // 存在しなければ探索
    if(impl == null) {
      // 探索
      string fileName = PATH_HEAD + commandData.ButtonType.ToString() + commandData.Element.ToString();
      impl = new Impl();
      impl.element_    = commandData.Element;
      impl.buttonType_ = commandData.ButtonType;
      impl.prefab_     = ResourceLoader.Load<GameObject>("UI/Battle/Btn/BtnCommandSkill/" + fileName, ResourceLoader.DataFolder.Root);
      // Cached so later requests for the same pair skip the load.
      buffer_.Add(impl);
    }

    return impl.prefab_;
  } // GetSkill()


  // パス
  const string PATH_NULL = "UI/Battle/Btn/BtnCommandSkill/BtnCommandSkillNull";
  const string PATH_HEAD = "BtnCommandSkill";


  // バッファクラス
  class Impl
  {
    public Element                  element_;
    public CommandProperty.ButtonType  buttonType_;
    public GameObject                 prefab_;
  }


  GameObject blank_;
  List<Impl> buffer_;
}

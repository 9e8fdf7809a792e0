/*
 * Loads the effect prefabs for one command from its master data: action, hit, bullet, screen and
 * an element-specific hit effect. When the master enables overlaying the default effect and a
 * basic command's effect data is passed in, the basic command's action and hit prefabs fill the
 * secondary slots. Its bullet prefab is used only if the command has none of its own. All loading
 * goes through one helper that prefixes a subfolder to the id and returns null for an empty id.
 */
using UnityEngine;

/// <summary>
/// コマンドのエフェクトデータ
/// </summary>
public class CommandEffectData
{
  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="data">コマンドデータ</param>
  /// <param name="basic">基本コマンドのエフェクトデータ</param>
  public CommandEffectData(CommandData data, CommandEffectData basic)
  {
    master_ = data.MasterData;
    // The command's resolved Element, which falls back to the user's element, selects the element
    // hit effect.
    LoadEffectfPrefab(master_, basic, data.Element);
  }

  private CommandMasterData master_;

  /// <summary>攻撃対象が受けるエフェクト</summary>
  public GameObject HitEffectPrefab { get; private set; }
  /// <summary> 攻撃対象が受けるエフェクト2（薄い黄色の演出）</summary>
  public GameObject HitEffectPrefab2 { get; private set; }
  /// <summary>攻撃対象が受けるエフェクト</summary>
  public GameObject ElementHitEffectPrefab { get; private set; }
  /// <summary>画面全体に再生するエフェクト</summary>
  public GameObject ScreenEffectPrefab { get; private set; }
  /// <summary>複数ヒットするとき、ヒットエフェクトが再生される間隔</summary>
  public float HitEffectInterVal { get { return master_.HitEffectInterval; } }
  /// <summary>ヒットエフェクトの拡大率</summary>
  public float HitEffectScale { get { return master_.HitEffectScale; } }
  /// <summary>ヒットエフェクトの拡大率（位置に影響する）</summary>
  public float HitEffectPositionSizeRate { get { return master_.HitEffectPositionSizeRate; } }
  /// <summary>外したときに表示するエフェクトがあるか</summary>
  public bool HasMissEffect { get { return master_.HasMissEffect; } }
  /// <summary> 弾エフェクトのプレハブデータ</summary>
  public GameObject BulletPrefab { get; set; }
  /// <summary>弾エフェクトの移動タイプ</summary>
  public BulletMoveType BulletMoveType { get { return master_.BulletMoveType; } }
  /// <summary>弾エフェクトの移動タイム係数</summary>
  public float BulletMoveTimeCoef { get { return master_.BulletMoveTimeCoef; } }
  /// <summary>行動者が再生するエフェクト</summary>
  public GameObject ActionEffectPrefab { get; private set; }
  /// <summary>行動者が再生するエフェクト2</summary>
  public GameObject ActionEffectPrefab2 { get; private set; }

  /// <summary>
  /// エフェクトのプレハブでをロード
  /// </summary>
  private void LoadEffectfPrefab(CommandMasterData master, CommandEffectData basic, Element element)
  {
    ActionEffectPrefab = LoadActionEffect(master.ActionEffectId);
    HitEffectPrefab = LoadHitEffect(master.HitEffectId);
    BulletPrefab = LoadBulletEffect(master.BulletEffectId);

    // Runs after the command's own loads so that only a missing bullet gets replaced. The
    // command's own action and hit prefabs are kept, and the basic ones go into the separate
    // second slots.
    if (master_.OverlayDefaultEffect && basic != null)
    {
      if(BulletPrefab == null)
        BulletPrefab = basic.BulletPrefab;
      ActionEffectPrefab2 = basic.ActionEffectPrefab;
      HitEffectPrefab2 = basic.HitEffectPrefab;
    }

    // A positive variant number becomes a suffix letter through GetElementHitEffectName, with 1
    // giving A and 2 giving B, forming "Hit" + element + letter. A Void or default element gives
    // an empty name, which loads as null.
    if (master_.OverlayElementHitEffect > 0)
    {
      ElementHitEffectPrefab = LoadHitEffect(CommandProperty.GetElementHitEffectName(element, master_.OverlayElementHitEffect));
    }
    ScreenEffectPrefab = LoadViewEffect(master.ScreenEffectId);
  }

  /// <summary>
  /// Returns null for an id where IsNullOrEmpty is true, without calling the loader.
  /// </summary>
  static T LoadEffect<T>(string folder, string name) where T : UnityEngine.Object
  {
    if (name.IsNullOrEmpty()) { return null; }
    // The folder prefix plus the id forms the path inside the Effect data folder, for example
    // "HitEffect/" followed by the id.
    return ResourceLoader.Load<T>(StringExtensions.Formats("{0}{1}", folder, name), ResourceLoader.DataFolder.Effect);
  }

  /// <summary>
  /// エフェクトのプレハブでをロード
  /// </summary>
  /// <param name="id">ロード対象のエフェクトID</param>
  /// <returns>指定したエフェクトのプレハブデータ</returns>
  public static GameObject LoadActionEffect(string id)
  {
    return LoadEffect<GameObject>("ActionEffect/", id);
  }

  /// <summary>
  /// エフェクトのプレハブでをロード
  /// </summary>
  /// <param name="id">ロード対象のエフェクトID</param>
  /// <returns>指定したエフェクトのプレハブデータ</returns>
  public static GameObject LoadHitEffect(string id)
  {
    return LoadEffect<GameObject>("HitEffect/", id);
  }
  /// <summary>
  /// エフェクトのプレハブでをロード
  /// </summary>
  /// <param name="id">ロード対象のエフェクトID</param>
  /// <returns>指定したエフェクトのプレハブデータ</returns>
  public static GameObject LoadViewEffect(string id)
  {
    return LoadEffect<GameObject>("ViewEffect/", id);
  }
  /// <summary>
  /// エフェクトのプレハブでをロード
  /// </summary>
  /// <param name="id">ロード対象のエフェクトID</param>
  /// <returns>指定したエフェクトのプレハブデータ</returns>
  public static GameObject LoadBulletEffect(string id)
  {
    return LoadEffect<GameObject>("BulletEffect/", id);
  }
}

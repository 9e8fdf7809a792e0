/*
 * Picks the battle model controller that runs a command. The constructor builds one shared default
 * controller and a table, keyed by effect type, that holds escape and terminate controllers.
 * GetController returns the table entry for the command's effect type, or the default controller
 * when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleModelControllerHolder {

  public BattleModelControllerHolder() {
    InitConrtoller();
  }

  protected BattleModelController DefaultController { get; set; }

  protected Dictionary<CommandProperty.EffectType, BattleModelController> SpecialControllerTable { get; set; }

  /// <summary>
  /// This runs from the base constructor, so an override runs before the subclass constructor body.
  /// An override must fill both properties, or GetController dereferences null.
  /// </summary>
  protected virtual void InitConrtoller() {
    DefaultController = new BattleModelController();
    SpecialControllerTable = new Dictionary<CommandProperty.EffectType, BattleModelController>();
    SpecialControllerTable.Add(CommandProperty.EffectType.Escape, new BattleModelControllerEscape());
    SpecialControllerTable.Add(CommandProperty.EffectType.Terminate, new BattleModelControllerTerminate());
  }

  /// <summary>
  /// Instances are shared, so every command with the same effect type gets the same controller
  /// object.
  /// </summary>
  public virtual BattleModelController GetController(CommandData command) {
    if (SpecialControllerTable.ContainsKey(command.EffectType)) {
      return SpecialControllerTable[command.EffectType];
    } else {
      return DefaultController;
    }
  }
}

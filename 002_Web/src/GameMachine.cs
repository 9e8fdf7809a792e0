using UnityEngine;
using starling;
using Jallavik.AutoMaton.FrontEnd;

/// <summary>
/// Declares GameMachine as a BlankMachine of itself, with no members added.
/// </summary>
public class GameMachine : BlankMachine<GameMachine> {}

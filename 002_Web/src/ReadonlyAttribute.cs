using UnityEngine;

/// <summary>
/// Inspectorで編集を不可にする
/// </summary>
public class ReadonlyAttribute : PropertyAttribute { }

/*
 * Tags an object with one of four font categories through a serialized field.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FontSetter : MonoBehaviour {
  public enum Type {
    Main = 0,
    Number = 1,
    Decoration1 = 2,
    Decoration2 = 3,
  }

  [SerializeField]
  public Type type_;
}

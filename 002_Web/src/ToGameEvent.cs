/*
 * Declares ToGameEvent, an IEvent type with no members of its own.
 */
using Jallavik.AutoMaton.FrontEnd;
using UnityEngine;
using starling;
using Jallavik.AutoMaton;
using UniRx;
using UniRx.Triggers;

public class ToGameEvent : IEvent {}

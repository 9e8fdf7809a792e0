/*
 * Declares an empty menu event type and a menu state-machine subclass.
 */
using UnityEngine;

public class ToMenuEvent : Jallavik.AutoMaton.IEvent { }

public class MenuMachine : Jallavik.AutoMaton.FrontEnd.BlankMachine<MenuMachine>
{
}

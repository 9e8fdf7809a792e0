/*
 * UnityEvent subclasses whose first argument is a PointerEventData, followed by zero to three
 * caller-chosen argument types.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

//---------------------
// UnityEventラップ.
//---------------------
public class UnityUIEvent : UnityEvent<PointerEventData>{}

public class UnityUIEvent<T0> : UnityEvent<PointerEventData, T0>{}

public class UnityUIEvent<T0, T1> : UnityEvent<PointerEventData, T0, T1>{}

public class UnityUIEvent<T0, T1, T2> : UnityEvent<PointerEventData, T0, T1, T2>{}

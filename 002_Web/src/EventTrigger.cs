/*
 * Delegate shapes for UI pointer callbacks; each receives the pointer event data first, plus up to
 * three extra arguments.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

delegate void UnityUIAction(PointerEventData pointerEventData);

delegate void UnityUIAction<T0>(PointerEventData pointerEventData, T0 t0);
delegate void UnityUIAction<T0,T1>(PointerEventData pointerEventData, T0 t0, T1 t1);
delegate void UnityUIAction<T0,T1,T2>(PointerEventData pointerEventData, T0 t0, T1 t1, T1 t2);

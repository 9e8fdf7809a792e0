/*
 * Contract for objects that can be shown, hidden, queried and destroyed.
 */
using UnityEngine;

public interface IActivatable
{
	void SetActive(bool enable);
	bool GetActive();
	void Destroy();
}

/*
 * Holds event master data loaded from the Event resource folder, keying each entry by its id_
 * field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuEventMasterHolder : MenuMasterHolder<EventMasterData>
{
	public MenuEventMasterHolder()
	{
	}
  
	public override IEnumerator Initialize()
	{
		yield return InitializeCoroutine(ResourceLoader.DataFolder.Event );
	}

	public override void Set(EventMasterData data)
	{
		Set(data.id_, data);
	}
}

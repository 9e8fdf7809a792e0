/*
 * Event type; any edge triggered by None makes the back end install its completion processor.
 */
using UnityEngine;

namespace Jallavik.AutoMaton
{
	public class None : IEvent
	{
		public None ()
		{
		}
	}

}

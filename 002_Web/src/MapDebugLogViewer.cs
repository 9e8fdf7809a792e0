/*
 * A debug page that keeps only Lua and Map log messages, appending each to one string. Update
 * copies that string into the child Text once a message has arrived. On enable, it scrolls to the
 * bottom, but only while the MapDebugStay singleton is valid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapDebugLogViewer : DebugPage
{
	string logMessages_ = string.Empty;
	public List<string> Logs { get; private set; }
	CachedComponentFinder<Text> cachedText_ = new CachedComponentFinder<Text>(string.Empty);
	CachedComponentFinder<ScrollRect> cachedScroll_ = new CachedComponentFinder<ScrollRect>(string.Empty);

	private Text Contents
	{
		get
		{
			return cachedText_.GetComponentInChildren( transform );
		}
	}

	private ScrollRect Scroll
	{
		get
		{
			return cachedScroll_.GetComponentInChildren( transform );
		}
	}


	private bool HasNewLog { get; set; }

	protected override void OnEnable()
	{
        base.OnEnable();
        if (!SingletonBehaviour<MapDebugStay>.IsValid){
            return;
        }

		Scroll.verticalNormalizedPosition = 0.0f;
	}

	public void OnOutputLog(DebugLogger.LogType type, DebugLogger.Tag tag, string message )
	{
		// Messages with any other tag are dropped before they touch the text or the flag.
		if( tag != DebugLogger.Tag.Lua && tag != DebugLogger.Tag.Map )
		{
			return;
		}
		logMessages_ += (message + "\n");
		HasNewLog = true;

		if( Logs == null )
		{
			return;
		}
	}

	void Update()
	{
		if( HasNewLog == true )
		{
			// Once the flag has been set, the full accumulated string is assigned to the Text on
			// each frame.
			Contents.text = logMessages_;
		}
	}
}

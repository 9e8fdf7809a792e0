/*
 * A debug page that, on Start, fills a new scroll view with a single text label. The static bonus
 * rate is shared by all instances and is reset to zero when any instance is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapDebugEventPoint : DebugPage {

	// Use this for initialization
	void Start () {
		DebugScrollView tableView = DebugScrollView.Create (transform);

		tableView.ADD_LABEL("サーバー通信がONの時は使えません");
	}

	void OnDestroy(){
		bonusRate_ = 0.0f;
	}

	void AddEventPoint(int point){
		EventPointRequest req = null;
		if (req != null) {
			SingletonBehaviour<EventPointManage>.Instance.N (e => e.Enqueue (req));
		}
	}

	public static void GET_RESPONSE(int point, ref Web.ResponseQuestEventPoint response){
	}

	static float bonusRate_ = 0.0f;
}

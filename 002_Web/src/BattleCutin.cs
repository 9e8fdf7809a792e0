/*
 * Plays full-screen cut-ins for a character or assist command, keyed by id. Each play writes the
 * command name into a shared container and gets or loads the per-id object through GetCutin. It
 * then shows that object and waits on the container's Animator while game time is frozen and a tap
 * guard covers the screen. Loaded objects are kept in one dictionary per kind and only toggled
 * active afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class BattleCutin : MonoBehaviour
{
	private CachedComponentFinder<Image> tapguard_ = new CachedComponentFinder<Image>( string.Empty );
	private Image Tapguard
	{
		get
		{
			return tapguard_.GetComponent( transform );
		}
	}

	private ObjectInstantiator<GameObject> cutinCaches_ = new ObjectInstantiator<GameObject>(
		"CutIn/CutIn", ResourceLoader.DataFolder.BattleUI, true, false );
	private Transform CharaCutin
	{
		get
		{
			return cutinCaches_.I( transform ).transform;
		}
	}

	CachedComponentFinder<TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TextMeshProUGUI>( "TextGroup/TextName" );
	private string CharaCommandName
	{
		set
		{
			cachedText_.GetComponent( CharaCutin ).text = value;
		}
	}

	CachedComponentFinder<Animator> charaAnim_ = new CachedComponentFinder<Animator>( string.Empty );
	private Animator CharaAnim
	{
		get
		{
			return charaAnim_.GetComponent( CharaCutin );
		}
	}

	CachedTransformFinder charaCutInPos_ = new CachedTransformFinder( "ChaMask/PosChaCutIn" );
	private Transform CharaCunInPos
	{
		get
		{
			return charaCutInPos_.I( CharaCutin );
		}
	}

	private Transform AssistCutin
	{
		get
		{
			return assistCutin_.I( transform ).transform;
		}
	}
	private Animator AssistAnim
	{
		get
		{
			return cachedAssistAnim_.GetComponent( AssistCutin );
		}
	}

	ObjectInstantiator<GameObject> assistCutin_ = new ObjectInstantiator<GameObject>(
		"CutIn/AssistCutIn", ResourceLoader.DataFolder.BattleUI, true, false );
	CachedComponentFinder<Animator> cachedAssistAnim_ = new CachedComponentFinder<Animator>( string.Empty );

	CachedComponentFinder<TextMeshProUGUI> assistCommandName_ = new CachedComponentFinder<TextMeshProUGUI>( "TextGroup/TextName" );
	private string AssistCommandName
	{
		set
		{
			assistCommandName_.GetComponent( AssistCutin ).text = value;
		}
	}

	private CachedTransformFinder assistCutinPos_ = new CachedTransformFinder( "ChaMask/PosCharaCutIn" );
	private Transform AssistCutinPos
	{
		get
		{
			return assistCutinPos_.I( AssistCutin );
		}
	}

	private Dictionary<int, GameObject> charaCutinTable_ = new Dictionary<int, GameObject>();
	private Dictionary<int, GameObject> assistCutinTable_ = new Dictionary<int, GameObject>();

	private void Start() 
	{
		// The guard stays off until a cut-in plays, so taps reach the UI beneath.
		Tapguard.enabled = false;
	}

	//-----------------------------------------------------
	
	private GameObject GetCutin( Dictionary<int, GameObject> table, int key, System.Func<int, GameObject> creator )
	{
		// 表を巡回し、目的以外のアクティブなカットインがあればすべて横に撥ねる(あと円光とアシスト同時とか紛らわしくてやだし 
		foreach( var i in table.Where( i => i.Key != key && i.Value.activeSelf ) )
		{
			i.Value.SetActive( false );
		}

		GameObject value = null;

		// A null from the creator is not stored, so the next call for that key tries to load
		// again; otherwise each key is created once and then reused.
		if( !table.TryGetValue( key, out value ) )
		{
			value = creator.Invoke( key );
			if( value != null )
			{
				table.Add( key, value );
			}
		}
		
		return value;
	}

	private GameObject GetCharaCutin( int chaId )
	{
		return GetCutin( charaCutinTable_, chaId, LoadCharaCutin );
	}

	private GameObject GetAssistCutin( int assistCharaId )
	{
		return GetCutin( assistCutinTable_, assistCharaId, LoadAssistCutin );
	}

	//-----------------------------------------------------
	

	public IEnumerator WaitForPlayCutin( int chaId, CommandData command )
	{
		// The name goes on the shared CharaCutin container, which every character id reuses.
		CharaCommandName = command.Name;

		// GetCutin hides other active character cut-ins; assist cut-ins live in a separate table
		// and are left as they are.
		var obj = GetCharaCutin( chaId );
		obj.N( g => g.SetActive( true ) );
		yield return WaitForPlayCutin( CharaAnim );
		obj.N( g => g.SetActive( false ) );
	}

	public IEnumerator WaitForPlayAssistCutin( int assistCharaId, CommandData command )
	{
		AssistCommandName = command.Name;

		var obj = GetAssistCutin( assistCharaId );
		obj.N( g => g.SetActive( true ) );
		yield return WaitForPlayCutin( AssistAnim );
		obj.N( g => g.SetActive( false ) );
	}

	private IEnumerator WaitForPlayCutin( Animator anim )
	{
		Tapguard.enabled = true; // 全画面タップ受け入れにして、カットイン時間を最低保障
		anim.gameObject.SetActive( true );

		// The previous timescale is restored afterwards rather than 1, keeping any speed change
		// made before the cut-in; 0 halts scaled time for the whole wait.
		float lastScale = Time.timeScale;
		Time.timeScale = 0;
		yield return anim.WaitForTransitAndEnd( "State" );
		Time.timeScale = lastScale;
		Tapguard.enabled = false;
		anim.gameObject.SetActive( false );
	}

	private GameObject LoadCharaCutin( int id )
	{
		// Loads the object for this id from the BattleCutin folder, passing the container's
		// PosChaCutIn transform to the loader.
		return ResourceLoader.LoadAndInstantiateById<GameObject>(
			id,
			ResourceLoader.DataFolder.BattleCutin,
			CharaCunInPos
		);
	}

	private GameObject LoadAssistCutin( int id )
	{
		// Same as LoadCharaCutin, but from the assist folder and with the assist container's
		// PosCharaCutIn transform.
		return ResourceLoader.LoadAndInstantiateById<GameObject>(
			id,
			ResourceLoader.DataFolder.BattleAssistCutin,
			AssistCutinPos
		);
	}
}

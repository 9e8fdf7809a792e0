/*
 * Shows two target markers on the battle UI, one for the ally target and one for the enemy target
 * chosen by the ally team. Each marker is a prefab instantiated under this transform on first use.
 * Start builds a shared per-frame stream of the ruler: entering AllyAction shows the markers whose
 * targets exist, and entering Chase hides both. During AllyAction, each change of target moves or
 * hides the matching marker through SetMarker. Marker wraps the prefab's RectTransform and
 * Animator and drives the In and Out triggers.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class BattleTargetMarker : MonoBehaviour
{
	/// <summary>
	/// 単一のオブジェクトの操作クラス。
	/// </summary>
	protected class Marker
	{
		private Animator anim_ { get; set; }
		private RectTransform rect_ { get; set; }
		public Vector2 AnchoredPos { set { NullEx.N(rect_, r => r.anchoredPosition = value); } }
		/// <summary>
		/// 表示かどうか。
		/// </summary>
		public bool Enable {
			set {
				// A Marker built from a null transform has no animator, so setting Enable on it
				// does nothing.
				if (anim_ == null) { return; }
				if (!value) {
					// Out is sent only while IsState reports In or Show, so hiding a marker that
					// is not shown sends no trigger.
					if (anim_.IsState("In") || anim_.IsState("Show")) {
						anim_.SetTrigger("Out");
					}
				}
				if (value) {
					anim_.SetTrigger("In");
				}
			}
		}

		public Marker(Transform tr)
		{
			if (tr == null) { return; }
			rect_ = tr.GetComponent<RectTransform>();
			anim_ = tr.GetComponent<Animator>();
		}
	}

	private Marker allyMarkerCache_ = null;
	private Marker enemyMarkerCache_ = null;
	private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);

	protected static BattleRuler<BattleAvatarModel> Ruler { get { return Battle.GetRuler(); } }
	private Marker AllyMarker { get {
			// Instantiated lazily on first access, so the prefab is loaded only if this marker is
			// ever used; later calls return the cached Marker.
			if (allyMarkerCache_ == null){
				var obj = ResourceLoader.LoadAndInstantiate<GameObject>("Target/TargetAllyToAlly", ResourceLoader.DataFolder.BattleUI, transform, false, true);
				allyMarkerCache_ = new Marker(obj.transform);
			}
			return allyMarkerCache_;
		} }
	private Marker EnemyMarker { get {
			if (enemyMarkerCache_ == null) {
				var obj = ResourceLoader.LoadAndInstantiate<GameObject>("Target/TargetAllyToEnemy", ResourceLoader.DataFolder.BattleUI, transform, false, true);
				enemyMarkerCache_ = new Marker(obj.transform);
			}
			return enemyMarkerCache_;
		} }
	private RectTransform CachedRect { get { return cachedRect_.GetComponent(transform); } }

	/// <summary>
	/// 最初のフレームを描画する前のフレームの Update の直前に Start が呼ばれます。
	/// </summary>
	protected virtual void Start()
	{
		var marking = this.UpdateAsObservable().Select(_ => Ruler).Where(ruler => ruler != null).Publish().RefCount();
		var phaseObject = marking.Select(r => r.CurrentPhase).DistinctUntilChanged(new BattleInfo.BattlePhaseEqalityComparer());
		// On entering AllyAction, a marker is shown only if its target exists at that moment.
		phaseObject.Where(x => x == BattleInfo.Phase.AllyAction).Subscribe(_ => { if (Ruler.GetTargetEnemy(BattleInfo.Team.Ally) != null) { EnemyMarker.Enable = true; } if (Ruler.GetTargetAlly(BattleInfo.Team.Ally) != null) { AllyMarker.Enable = true; } });
		phaseObject.Where(x => x == BattleInfo.Phase.Chase).Subscribe(_ => { AllyMarker.Enable = EnemyMarker.Enable = false; });
		// DistinctUntilChanged on the target means SetMarker runs once per target change instead
		// of every frame. A null target hides the marker.
		marking.Where(r => r.CurrentPhase == BattleInfo.Phase.AllyAction).Select(r => r.GetTargetAlly(BattleInfo.Team.Ally)).DistinctUntilChanged().Subscribe(a => SetMarker(AllyMarker, a));
		marking.Where(r => r.CurrentPhase == BattleInfo.Phase.AllyAction).Select(r => r.GetTargetEnemy(BattleInfo.Team.Ally)).DistinctUntilChanged().Subscribe(e => SetMarker(EnemyMarker, e));
	}
	/// <summary>
	/// 指定の<paramref name="marker"/>を<paramref name="avatar"/>の場所に表示する。
	/// </summary>
	/// <param name="marker">対象のマーカー。</param>
	/// <param name="avatar">参照するアバター。ヌルなら非表示にする。</param>
	/// <returns>矢印を表示した場合はtrue。非表示であればfalse。</returns>
	protected bool SetMarker(Marker marker, BattleAvatar<BattleAvatarModel> avatar)
	{
		var enable = avatar != null;
		marker.Enable = enable;
		// The avatar model's base position is converted into this transform's anchored space, and
		// this happens only when the marker is being shown.
		if (enable) { marker.AnchoredPos = BattleHud.BasePositionToAnchoredPosition(avatar.Model, CachedRect); }
		return enable;
	}
}

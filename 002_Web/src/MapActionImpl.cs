/*
 * Shared base for every map action behaviour, tied to one MapAction owner and its action data.
 * Subclasses supply Action, the icon prefab name and the notice flag, and may override In and Out,
 * which by default just wait one frame. The game data, cache and web requester are fetched from
 * MapBody on each access. Shared helpers cover solving with an OnSolved hook and HUD headers.
 * Battle launches attach the cache's action key code. Local-variable edits resync the cache.
 * Static helpers load icons, and telemetry fills in ids that are missing.
 */
using System.Collections;

/// マップアクションの行動処理を制御するの共通処理・実装

public abstract class MapActionImpl
{
    //MARK: -
    //MARK: Constant

    protected const string UnknownInconName = "Unknown";


    //MARK: -
    public MapActionImpl(MapActionData data, MapAction owner)
    {
        ActionData = data;
        Owner = owner;
    }

    public MapActionData ActionData { get; private set; }
    /// <summary>
    /// Raised by AddActionCount, which the subclasses call when an action runs.
    /// </summary>
    private int actionCount_;//アクションが呼ばれた回数

    protected MapAction Owner { get; set; }
    /// <summary>
    /// Static and read again on every access, so it can be null, and callers check it before use.
    /// </summary>
    protected static QuestGameData GameData
    {
        get { return MapBody.GetGameData(); }
    }
    protected MapCacheHolder Cache
    {
        get { return MapBody.GetCache(); }
    }
    protected MapActionWebRequester WebRequester
    {
        get { return MapBody.GetWebRequester(); }
    }

    protected bool Solve()
    {
        // Without an owner this returns false and OnSolved is not called.
        if (Owner == null) return false;
        var editResult = Owner.Solve();
        // The owner's return value is passed to OnSolved as firstSolve and also returned to the
        // caller.
        OnSolved(editResult);

        return editResult;
    }
    protected virtual void OnSolved(bool firstSolve) { }

    public MapActionType Type => ActionData.type_;

    protected virtual MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.None; }
    }

    protected MapHud Hud
    {
        get { return MapHud.Instance; }
    }

    protected MapActionHud ActionHud
    {
        get { return MapActionHud.Instance; }
    }

    public abstract IEnumerator Action();
    protected abstract string GetPrefabNameWithoutPrefix();
    public abstract MapPointNoticeFlag GetPointNoticeFlag();

    public virtual IEnumerator In(int id, string message)
    {
        yield return null;
    }
    public virtual IEnumerator Out(int id, string message)
    {
        yield return null;
    }

    //MARK: -
    protected virtual void ShowActionHeader()
    {
        // Does nothing while the map is not available or there is no HUD, so it can be called at
        // any point.
        if (MapBody.Available && Hud != null)
        {
            Hud.ShowActionHeader(FilterType);
        }
    }

    protected virtual void ShowHeader()
    {
        if (MapBody.Available && Hud != null)
        {
            Hud.ShowHeader();
        }
    }

    protected void AddActionCount()
    {
        actionCount_++;
    }

    protected IEnumerator OnBattle(int actionId, int enemyGroupId, bool continuable, System.Action<BattleResult> battleResult=null)
    {
        // int.MaxValue is used as the key code when there is no cache.
        int keycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
        yield return MapBattle.OnBattle(Owner.MasterData.id_, actionId, keycode, enemyGroupId, continuable, battleResult);
    }

    protected IEnumerator OnBattle(int actionId, int enemyGroupId, System.Action<BattleResult> battleResult=null)
    {
        // Uses MapBattle.DefaultContinuable when the caller does not choose.
        yield return OnBattle(actionId, enemyGroupId, MapBattle.DefaultContinuable, battleResult);
    }

    protected IEnumerator OnMultiBattle(int actionId, int enemyGroupId, System.Action<BattleResult> battleResult=null, System.Action solveCallback=null)
    {
        int keycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
        // Also passes the owner's local-variable unique id and an optional solve callback to the
        // multiplayer battle.
        yield return MapBattle.OnMultiBattle(Owner.LocalVariableUniqId, Owner.MasterData.id_, actionId, keycode, enemyGroupId, battleResult, solveCallback);
    }

    protected void SetLocalVariable(string id, int value, bool isMine=true)
    {
        var variableData = Owner.GetVariableData(ActionVariableType.Local);
        variableData.SetValue(id, value, isMine);
        
        // Every write resyncs the cache's action variables when a cache exists.
        if (Cache != null)
        {
            Cache.SetActionVariables();
        }
    }

    protected int GetLocalVariableOrDefault(string id)
    {
        var variableData = Owner.GetVariableData(ActionVariableType.Local);
        return variableData.GetValueOrDefault(id);
    }

    protected bool HasLocalVariable(string id)
    {
        var variableData = Owner.GetVariableData(ActionVariableType.Local);
        return variableData.HasVariable(id);
    }

    protected void RemoveLocalVariable(string id, bool isMine = true)
    {
        var variableData = Owner.GetVariableData(ActionVariableType.Local);
        bool isRemoved = variableData.RemoveVariable(id, isMine);
        
        // The cache is resynced only when a variable was actually removed.
        if (Cache != null && isRemoved)
        {
            Cache.SetActionVariables();
        }
    }
	

	//MARK: -
	//MARK: Static
	static UnityEngine.GameObject LoadIconPrefab(string name)
	{
		// The name gets an "Icon" prefix, so "Enemy" loads "IconEnemy" from the action point icon
		// folder.
		var fileName = $"Icon{name}";
		
		return ResourceLoader.Load<UnityEngine.GameObject>(fileName, ResourceLoader.DataFolder.ActionPointIcon);
	}

	public static UnityEngine.GameObject LoadNoneIcon()
	{
		return LoadIconPrefab("None");
	}

	public static UnityEngine.GameObject LoadIcon(MapActionImpl impl, out UnityEngine.Sprite replaceSprite)
	{
		// A point with no behaviour gets the NPC icon and no replacement sprite.
		if (impl == null)
		{
			replaceSprite = null;
			return LoadIconPrefab("NPC");
		}

		replaceSprite = impl.LoadIconSpriteForReplace();
		return LoadIconPrefab(impl.GetPrefabNameWithoutPrefix());
	}
	
	protected virtual UnityEngine.Sprite LoadIconSpriteForReplace()
	{
		// Null means the prefab's own icon is kept. Subclasses return a character icon to replace
		// it.
		return null;
	}

    public virtual void PlayActionSe()
    {
        AudioManager.PlaySe(Se.SOk);
    }
    
	protected void SendActionTelemetry(int additionalData)
	{
		// Any missing link in these chains falls back to 0 or the default type, so telemetry is
		// still sent.
		var questId = MapBody.GetGameData()?.QuestData.MasterData.id_ ?? 0;
		var uniqueActionPointId = Owner?.MasterData?.Id ?? 0;
		var actionId = ActionData?.actionId_ ?? 0;
		var actionType = ActionData?.type_ ?? default(MapActionType);
		Telemetry.ActionRecord.Send(questId, uniqueActionPointId, actionId, actionType, additionalData);
	}
}

/// <summary>
/// Gates tutorial battle input for each input kind (command, target). The static accessors answer
/// true outside a tutorial or when no instance exists. Otherwise a kind counts as enabled only
/// after an enable call for it, and only while no block is set. Enable calls forward to the HUD or
/// the ruler and latch that kind's flag. Lifting the block clears every flag, so enables must come
/// after the unblock.
/// </summary>
public class BattleTutorialManager : SingletonBehaviour<BattleTutorialManager>
{
	public enum InputType
	{
		Command = 0,
		Target,
	}

	bool isInputBlock_ = false;
	/// <summary>
	/// Holds one flag per InputType value, indexed by the enum's integer value.
	/// </summary>
	bool[] inputEnable_ = new bool[EnumEx.ValueNum<InputType>()];
	
	BattleHud Hud { get { return Battle.IsValid ? Battle.Instance.HudManager : null; } }

	public static bool IsTutorial { get { return Battle.GetGameData() != null && Battle.GetGameData().IsTutorial; } }
	public static bool IsCommandInputEnable { get { return GetInputEnableOrTrue(InputType.Command); } }
	public static bool IsTargetInputEnable { get { return GetInputEnableOrTrue(InputType.Target); } }

	public static bool GetInputEnableOrTrue(InputType type)
	{
		return IsTutorial && IsValid ? Instance.GetInputEnable(type) : true;
	}

	public static void SetBattleTargetInputEnableOrSkip(int teamIndex, int order, bool enable)
	{
		if (IsValid)
		{
			Instance.SetBattleTargetInputEnable(teamIndex, order, enable);
		}
	}

	public static void SetInputBlock(bool enable)
	{
		if (IsValid) 
		{
			Instance.isInputBlock_ = enable;
			// Only lifting the block resets the flags; setting the block leaves them as they are
			// and masks them through isInputBlock_.
			if (!enable)
			{
				for (int i = 0; i < Instance.inputEnable_.Length; ++i)
				{
					Instance.inputEnable_[i] = false;
				}
			}
		}
	}

	public static void SetBattleCommandInputEnableOrSkip(int allyOrder, AllyCommandInputType type, bool enable)
	{
		if (IsValid)
		{
			Instance.SetBattleCommandInputEnable(allyOrder, type, enable);
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	bool GetInputEnable(InputType type)
	{
		return inputEnable_[(int)type] && !isInputBlock_;
	}

	void SetBattleCommandInputEnable(int allyOrder, AllyCommandInputType type, bool enable)
	{
		if (Hud)
		{
			// This is an OR-assignment, so a later call with enable false never clears the flag;
			// only SetInputBlock(false) does.
			inputEnable_[(int)InputType.Command] |= enable;
			Hud.SetCommandInputEnable(allyOrder, type, enable);
		}
	}

	void SetBattleTargetInputEnable(int teamIndex, int order, bool enable)
	{
		var ruler = Battle.GetRuler();
		if (ruler != null)
		{
			inputEnable_[(int)InputType.Target] |= enable;
			ruler.SetTargetInputEnable((BattleInfo.Team)teamIndex, order, enable);
		}
	}
}

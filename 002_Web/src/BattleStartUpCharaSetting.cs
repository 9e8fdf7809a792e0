/*
 * Edits and shows one battle character on a debug battle setup screen. Input fields hold the
 * character id, level, enhance rank and one id per equipment slot. GetCharaData turns those
 * numbers into a BattleYaorozuData, and Setup writes the result back into the display texts. Start
 * hooks every child InputField's end-of-edit and the grace toggle to rebuild the data from the
 * current input and call Setup again, so the name, stats, skills, abilities and special command
 * follow each edit. BattleYaorozu keeps the data last passed to Setup, and Recover reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using NorneRel;
using UnityEngine;
using UnityEngine.UI;

public class BattleStartUpCharaSetting : MonoBehaviour {

	private readonly CachedComponentFinder<InputField> cachedId_ = new CachedComponentFinder<InputField>("Chara/CharaID/InputField");
	private readonly CachedComponentFinder<InputField> cachedLevel_ = new CachedComponentFinder<InputField>("Chara/CharaLevel/InputField");
	private readonly CachedComponentFinder<InputField> cachedRank_ = new CachedComponentFinder<InputField>("Chara/EnhanceRank/InputField");
	private readonly CachedComponentFinder<Text> cachedName_ = new CachedComponentFinder<Text>("Name/Value");
	private readonly CachedComponentFinder<Text> cachedHp_ = new CachedComponentFinder<Text>("Hp/Value");
	private readonly CachedComponentFinder<Text> cachedSp_ = new CachedComponentFinder<Text>("Sp/Value");
	private readonly CachedComponentFinder<Text> cachedStr_ = new CachedComponentFinder<Text>("Strength/Value");
	private readonly CachedComponentFinder<Text> cachedHit_ = new CachedComponentFinder<Text>("Hit/Value");
	private readonly CachedComponentFinder<Text> cachedMaxLevel_ = new CachedComponentFinder<Text>("Chara/CharaLevel/MaxLevel");
	private readonly CachedComponentFinder<Toggle> cachedGrace_ = new CachedComponentFinder<Toggle>("Name/GraceTgl");
	private readonly CachedComponentFinder<Text> cachedSpecialCommandText_ = new CachedComponentFinder<Text>("Name/Special");
	
	/// <summary>"Equip/Equip{n}"以下のオブジェクトを格納する</summary>
	private EquipSetting[] cachedEquips_;
	
	/// <summary>"Skill/Skill{n}/Value"以下のオブジェクトを格納する</summary>
	private Text[] cachedSkillNames_;
	
	/// <summary>
	/// Filled on first use by AbilityNameTexts with three Text components under
	/// "Ability/Ability{n}/Value".
	/// </summary>
	private Text[] cachedAbilityNames_;
	
	/// <summary>
	/// The getter uses ParseOrDefault with 0 as the default, and GetCharaData passes the value
	/// straight to YaorozuData.Load.
	/// </summary>
	public int Id {
		set {
			IdText.text = value.ToString();
		}
		get {
			return IntEx.ParseOrDefault(IdText.text, 0);
		}
	}

	private InputField IdText { get { return cachedId_.GetComponent(transform); } }

	/// <summary>
	/// The setter clamps to at least 1, so writing 0 or -5 shows "1". The getter defaults to 1 on
	/// unparsable text, but typed text such as "0" comes back unclamped.
	/// </summary>
	public int Level {
		set {
			LevelText.text = (Mathf.Max(1, value).ToString());
		}
		get {
			return IntEx.ParseOrDefault(LevelText.text, 1);
		}
	}

	private InputField LevelText { get { return cachedLevel_.GetComponent(transform); } }

	public int Rank
	{
		set {
			RankText.text = (value.ToString());
		}
		get {
			return IntEx.ParseOrDefault(RankText.text, 0);
		}
	}
	
	private InputField RankText { get { return cachedRank_.GetComponent(transform); } }

	/// <summary>
	/// Built once on first access with EquipmentData.MaxEquipmentCount slots, numbered from Equip1.
	/// Each EquipSetting constructor writes id 0 and level 1, so the first access overwrites what
	/// those slot fields showed.
	/// </summary>
	private EquipSetting[] Equipments { get {
			return this.cachedEquips_ ?? (this.cachedEquips_ = EnumerableEx.Range(1, EquipmentData.MaxEquipmentCount, i => new EquipSetting(this.transform.Find("Equip/Equip" + i))).ToArray());
	} }

	private Text Name { get { return cachedName_.GetComponent(transform); } }
	
	/// <summary>
	/// Setup writes Status.Hp here and Recover writes CharaData.Hp, so the text shows whichever ran
	/// last.
	/// </summary>
	private int Hp
	{
		set {
			HpText.text = value.ToString();
		}
		get {
			return IntEx.ParseOrDefault(HpText.text, 0);
		}
	}
	
	private Text HpText { get { return cachedHp_.GetComponent(transform); } }
	
	private int Sp { set { cachedSp_.GetComponent(transform).text = value.ToString(); } }

	private Text SpText { get { return cachedSp_.GetComponent(transform); } }

	private int Strength { set { cachedStr_.GetComponent(transform).text = value.ToString(); } }

	private int HitNum { set { cachedHit_.GetComponent(transform).text = value.ToString(); } }
	
	private int MaxLevel { set { cachedMaxLevel_.GetComponent(transform).text = value.ToString(); } }

	private bool HasGrace
	{
		get { return GraceToggle.isOn; }
		set {
			GraceToggle.isOn = value;
		}
	}
	
	private Toggle GraceToggle { get { return cachedGrace_.GetComponent(transform); } }

	private string SpecialCommandName { set { cachedSpecialCommandText_.GetComponent(transform).text = value; } }

	//サブコマンド名
	private Text[] SkillNameTexts { get {
			// Sized by MaxEquipmentCount like the equipment slots. Setup indexes EquipCommand over
			// this length, so EquipCommand needs at least that many entries.
			return this.cachedSkillNames_ ?? (this.cachedSkillNames_ = EnumerableEx.Range(1, EquipmentData.MaxEquipmentCount, i => transform.GetChildComponent<Text>("Skill/Skill" + i + "/Value")).ToArray());
	} }
	
	//アビリティ名
	private Text[] AbilityNameTexts { get {
		// Fixed at three entries, so Setup reads Ability[0] through Ability[2].
		return this.cachedAbilityNames_ ?? (this.cachedAbilityNames_ = EnumerableEx.Range(1, 3, i => transform.GetChildComponent<Text>("Ability/Ability" + i + "/Value")).ToArray());
	} }

	//表示してるキャラ情報全部
	public BattleYaorozuData BattleYaorozu { get; private set; }
	
	private void Start()
	{
		IdText
			.UpdateDistinctUntilChanged(_ => IdText.isFocused)
			.Where(b => b)
			.Subscribe(_ => { });
		
		foreach(var e in Equipments){
			var tmp = e;
			tmp.IdText
				.UpdateDistinctUntilChanged(_ => tmp.IdText.isFocused)
				.Where(b => b)
				.Subscribe(_ => {});
		}

		// This covers the equipment id fields as well as Id, Level and Rank. Only fields that
		// exist when Start runs get the listener.
		foreach(var input in GetComponentsInChildren<InputField>()) {
			input.onEndEdit.AddListener(x => Setup(CreateBattleYaorozuData()));
		}
		// A grace change rebuilds the data the same way as a text edit, because HasGrace is one of
		// the GetCharaData inputs.
		GraceToggle.onValueChanged.ReplaceListener(e => Setup(CreateBattleYaorozuData()));

	}

	/// <summary>キャラの情報をセットアップする</summary>
	/// <param name="data"></param>
	public void Setup(BattleYaorozuData data) {
		BattleYaorozu = data;
		// GetCharaData returns null when the character cannot be loaded. In that case only Id is
		// reset to 0, the other texts keep their old values, and Recover does nothing because
		// BattleYaorozu is now null.
		if(data == null) {
			Id = 0;
			return;
		}
		Id					= data.MasterData.id_;
		// This goes through the Level setter, so a level below 1 is shown as 1.
		Level				= data.CharaData.Level;
		Rank				= data.YaorozuData.EnhancedRank;
		Name.text			= data.MasterData.name_;
		Hp					= data.Status.Hp;
		Sp					= data.Status.Sp;
		Strength			= data.Status.Strength;
		HitNum				= data.Status.HitNum;
		MaxLevel			= data.YaorozuData.StatusExtend.YaorozuStatus.LimitLevel;

		// Entries are matched to slots by index. A null entry sets that slot's id to 0 and leaves
		// its level text unchanged.
		foreach(var i in Enumerable.Range(0, data.YaorozuData.EquipmentStatus.Length)) {
			Equipments[i].Setup(data.YaorozuData.EquipmentStatus[i]);
		}
		foreach (var i in Enumerable.Range(0, SkillNameTexts.Length)) {
			SkillNameTexts[i].text = data.YaorozuData.EquipCommand[i].N(string.Empty, t => t.Name);
		}
		foreach (var i in Enumerable.Range(0, AbilityNameTexts.Length)) {
			AbilityNameTexts[i].text = data.YaorozuData.StatusExtend.YaorozuStatus.Ability[i].N(string.Empty, t => t.Name);
		}
		
		// BattleYaorozu is the same object as data at this point.
		SpecialCommandName = BattleYaorozu.SpecialCommand.N(s => s.Data.Name);
	}
	
	/// <summary>HPとSP全快する</summary>
	public void Recover()
	{
		// Copies CharaData's Hp and Sp into the displayed values. Only the texts change; this code
		// does not touch BattleYaorozu.Status.
		var data = this.BattleYaorozu;
		if (data != null) {
			Hp = data.CharaData.Hp;
			Sp = data.CharaData.Sp;
		}
	}

	private BattleYaorozuData CreateBattleYaorozuData()
	{
		// Only the slot ids are passed, so the level text shown for each slot plays no part in the
		// rebuild.
		return GetCharaData(Id, Level, Rank, Equipments.Select(x => x.Id).ToList(), HasGrace);
	}

	public class EquipSetting {

		private readonly Transform transform_;
		private readonly CachedComponentFinder<InputField> cachedEquipId_ = new CachedComponentFinder<InputField>("EquipID/InputField");
		private readonly CachedComponentFinder<Text> cachedEquipLevel_ = new CachedComponentFinder<Text>("EquipLevel/Value");

		public EquipSetting(Transform transform) {
			this.transform_ = transform;
			Id		= 0;
			Level	= 1;
		}


		public int Id {
			get {
				return IntEx.ParseOrDefault(this.IdText.text, 0);
			}
			set {
				this.IdText.text = value.ToString();
			}
		}

		public InputField IdText { get { return this.cachedEquipId_.GetComponent(transform_); } }


		public int Level {
			get {
				return IntEx.ParseOrDefault(this.LevelText.text, 1);
			}
			set {
				this.LevelText.text = Mathf.Max(1, value).ToString();
			}
		}

		private Text LevelText { get { return this.cachedEquipLevel_.GetComponent(transform_); } }
		
	       
		/// <summary>
		/// A null slot resets only the id. The level text keeps its previous value.
		/// </summary>
		public void Setup(EquipmentData data){
			if(data == null) {
				Id = 0;
			} else {
				Id = data.MasterId;
				Level = data.Level;
			}
		}
	}

	/// <summary>
	/// Fills equipment slots from index 0 in equipIds order, so equipIds may hold at most
	/// MaxEquipmentCount ids. Slots past equipIds.Count stay null.
	/// </summary>
	public static BattleYaorozuData GetCharaData(int charaId, int charaLevel, int enhanceRank, List<int> equipIds, bool hasGrace = false)
	{
		EquipmentData[] equipmentDatas = new EquipmentData[EquipmentData.MaxEquipmentCount];
		for (int i = 0; i < equipIds.Count; i++) {
			equipmentDatas[i] = EquipmentData.Load(equipIds[i]);
		}
		YaorozuData yaorozuData = YaorozuData.Load(charaId, equipmentDatas);
		// An id that YaorozuData.Load cannot resolve ends here with null, and Setup then resets
		// the id field to 0.
		if (yaorozuData == null)
		{
			return null;
		}
		// Level, rank and exp are all set before BindExtendStatus runs. Exp is taken from the exp
		// table only when that table loads.
		yaorozuData.SetLevel(charaLevel, true);
		yaorozuData.SetRank(enhanceRank);
		ExpTableMasterDataBundle expTableMessage = ExpTableMasterDataBundle.Load();
		if (expTableMessage != null)
		{
			yaorozuData.Exp = expTableMessage.LvToExp(charaLevel);
		}
		yaorozuData.BindExtendStatus();
		// With grace on, likability becomes exactly the master GraceThreshold; with it off,
		// likability is 0.
		if (hasGrace)
		{
			yaorozuData.SetLikability(yaorozuData.masterData_.GraceThreshold);
		}
		else
		{
			yaorozuData.SetLikability(0);
		}
		// The CharacterStatus is built from yaorozuData.Status after every setter above has run.
		BattleYaorozuData battleYaorozu = new BattleYaorozuData(yaorozuData, new CharacterStatus(yaorozuData.Status), null);
		return battleYaorozu;
	}
}

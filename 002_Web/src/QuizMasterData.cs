/*
 * Quiz master rows and their dictionary bundle keyed by id_. Each row holds question texts, a list
 * of choice sets read and written through the named custom converters, and the answers. Validation
 * ties the number of choice sets and answers to the quiz type and requires each set to hold
 * exactly QuestionNum choices.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuizChoice
{
	/// <summary>問題選択肢</summary>
	[MasterDataField]
	public string[] choices_;
}

[Serializable]
public class QuizMasterData
{
	/// <summary>クイズの選択肢数</summary>
	public const int QuestionNum = 4;

	/// <summary>クイズマスターユニークID</summary>
	[MasterDataField] public int id_;

	/// <summary>クイズタイプ</summary>
	[MasterDataField] public MapActionQuizType quizType;

	/// <summary>問題文</summary>
	[MasterDataField(IsValueArray = true)]  public string[] questions_;

	/// <summary>選択肢</summary>
	[MasterDataField(CustomRead = "Str2QuizChoiceArray", CustomWrite = "QuizChoiceArray2Str")]
	public List<QuizChoice> choiceList_;

	/// <summary>解答</summary>
	[MasterDataField(IsValueArray = true)]
	public int[] answers_;



	public static
	QuizMasterData													Load(int id)
	{
		return QuizMasterDataBundle.Load(id);
	}
}


public class QuizMasterDataBundle : MasterDataDictionaryBundle<int, QuizMasterData>
{
	/// <summary>バンドルファイル名</summary>
	public const string fileName_ = "Quiz";


	#region MasterDataBundle

	/// <summary>
	/// Vote expects 1 choice set and 1 answer, and TotalSelect expects QuestionNum (4) of each. Any
	/// other type leaves num at 0, so such a row must have an empty choice list and no answers.
	/// </summary>
	protected override void VALID_CHECK_IMPL( int index, QuizMasterData element )
	{
		int num = 0;
		switch ( element.quizType )
		{
			case MapActionQuizType.Vote:
				num = 1;
				break;

			case MapActionQuizType.TotalSelect:
				num = QuizMasterData.QuestionNum;
				break;
		}
		VALID_CHECK_ELEMENT( index, element, num );
	}

	#endregion


	#region MasterDataDictionaryBundle

	protected override int KeySelector(QuizMasterData master)
	{
		return master.id_;
	}


	#endregion


	#region ユーティリティ

	public static
	QuizMasterData													Load(int id)
	{
		if(false == id.IsValidId())
		{
			return null;
		}

		// The table is asserted to exist before the id is looked up. An invalid id returns null
		// earlier, without loading.
		Dictionary<int, QuizMasterData>												table	= QuizMasterDataBundle.Load().Table;

		UniqueMasterData.ASSERT_IS_NOT_NULL( table, "QuizMasterData Table is null" );

		QuizMasterData																data = table.GetValueOrDefault(id);
		return data;
	}


	public static
	QuizMasterDataBundle															Load()
	{
		return UniqueMasterData.LoadResource<QuizMasterDataBundle>(fileName_, ResourceLoader.DataFolder.Quiz);
	}
		
	private void VALID_CHECK_ELEMENT( int index, QuizMasterData element, int num )
	{
		string mes;

		mes = string.Format( "index : {0} ChoiceList count is not correct", index );
		ASSERT_CHECK_IS_TRUE( element.choiceList_.Count == num, mes );

		mes = string.Format( "index : {0} Choice count is not correct", index );
		foreach( var choice in element.choiceList_ )
		{
			// Every set must hold 4 choices whatever the quiz type, so a Vote set with 3 choices
			// fails here.
			ASSERT_CHECK_IS_TRUE( choice.choices_.Count() == QuizMasterData.QuestionNum, mes );
		}

		mes = string.Format( "index : {0} Answers count is not correct", index );
		ASSERT_CHECK_IS_TRUE( element.answers_.Length == num, mes );
	}

	#endregion
}

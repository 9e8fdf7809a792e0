/// <summary>
/// Cycles through five voice patterns for one character on channel 0. Setup stores the master id
/// and restarts at the first pattern. Each CallVoice plays the next pattern and wraps after
/// BattleVictory; an invalid id makes it do nothing.
/// </summary>
public class MenuYaorozuDetailVoice
{
	private readonly Voice[] pattern_;
	private readonly int channel_;
	private int index_;
	private int masterId_;


	public MenuYaorozuDetailVoice()
	{
		pattern_ = new Voice[]
		{
			Voice.CharaSpeech,
			Voice.MapStart,
			Voice.BattleStart,
			Voice.BattleSpecial,
			Voice.BattleVictory,
		};

		channel_ = 0;
		index_ = 0;
		masterId_ = 0;
	}

	public void Setup( int masterId )
    {
		masterId_ = masterId;
		index_ = 0;
	}

	public void CallVoice()
	{
		if ( !UniqueMasterData.IsValidId(masterId_) )
		{
			return;
		}

		Voice pattern = pattern_[index_++];

		// After the fifth call, index_ wraps to 0, so the sixth call plays CharaSpeech again.
		if ( index_ >= pattern_.Length )
		{
			index_ = 0;
		}

		AudioManager.PlayVoice( masterId_, pattern, channel_ );
	}
}

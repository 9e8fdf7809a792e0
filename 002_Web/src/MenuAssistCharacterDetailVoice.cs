/*
 * Cycles through four assist voice lines for one character, one line per CallVoice, playing each
 * on channel 0 through AudioManager. Setup selects the character and restarts the cycle at the
 * first line.
 */
using UnityEngine;

public class MenuAssistCharacterDetailVoice
{
    private readonly AssistVoice[] pattern_ = null;
    private readonly int channel_ = 0;
    private int index_ = 0;
    private int masterId_ = 0;

    public MenuAssistCharacterDetailVoice()
    {
        pattern_ = new AssistVoice[]
            {
                AssistVoice.Speech1,
                AssistVoice.Speech2,
                AssistVoice.Speech3,
                AssistVoice.BattleCutin,
            };
        channel_ = 0;
        index_ = 0;
        masterId_ = 0;
    }

    public void Setup(int masterId)
    {
        // 初期化
        masterId_ = masterId;
        index_ = 0;
    }


    public void CallVoice()
    {
        // No voice plays and the index does not advance until Setup has given an id that
        // UniqueMasterData accepts.
        if (!UniqueMasterData.IsValidId(masterId_)) { return; }

        // ボイスのチェンジ
        AssistVoice pageVoice = pattern_[index_++];
        // The post-increment then wraps the index, e.g. index_ goes 0→1→2→3, and after BattleCutin
        // it returns to 0.
        if (index_ >= pattern_.Length)
        {
            index_ = 0;
        }

        // ボイスの再生
        AudioManager.PlayAssistVoice(masterId_, pageVoice, channel_);
    }
}

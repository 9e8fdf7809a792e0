/*
 * Checks every Bgm value against the shipped loop-point data and its two clips. It then plays one
 * BGM through AudioManager and times the hand-over from intro to loop on the audio DSP clock.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BgmLoopTests : System.IDisposable
{
    readonly GameObject host_;

    public BgmLoopTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        host_ = new GameObject("AudioManager");
        host_.AddComponent<AudioManager>();
    }

    public void Dispose()
    {
        Object.Destroy(host_);
        EngineLoop.Step();
    }

    [Fact]
    public void EachBgmShipsAnIntroAsLongAsItsLoopEndAndPlaysItWholeThenLoopsWithNoGap()
    {
        var loopPoints = ResourceLoader.Load<BgmLoopPointMasterDataBundle>(0, ResourceLoader.DataFolder.BgmLoopPoint).values_;
        foreach (var bgm in EnumEx.GetValues<Bgm>())
        {
            var row = loopPoints.Find(x => x.bgmName_ == bgm.ToString());
            var intro = ResourceLoader.Load<AudioClip>(bgm.ToString(), ResourceLoader.DataFolder.Bgm);
            // The loop end in samples divided by the frequency gives seconds, for example 882000 /
            // 44100 = 20 s, and this must equal the intro clip's length.
            Assert.Equal(intro.length, (float)row.loopEndSample_ / intro.frequency);
            Assert.NotNull(ResourceLoader.Load<AudioClip>(bgm + "_Loop", ResourceLoader.DataFolder.Bgm));
        }

        AudioManager.PlayBgm(Bgm.BHome, 0f);
        Assert.True(EngineLoop.RunUntil(() => AudioManager.Instance.PlayingBgmName == "BHome"));
        var sources = host_.GetComponents<AudioSource>();
        var start = AudioSettings.dspTime;
        // The intro is given up to 60 s to finish.
        Assert.True(EngineLoop.RunUntil(() => !sources[0].isPlaying, 60f));
        var introEnd = AudioSettings.dspTime - start;
        // The intro must end within 0.1 s of its clip length.
        Assert.InRange(introEnd, sources[0].clip.length - 0.1, sources[0].clip.length + 0.1);
        Assert.True(EngineLoop.RunUntil(() => AudioSettings.dspTime - start >= introEnd + 1, 5f));
        Assert.Equal("BHome_Loop", sources[1].clip.name);
        // One second after the intro ends, the loop source should be about 1 s in, so no gap lies
        // between the two.
        Assert.InRange(sources[1].time, 0.8f, 1.2f);
    }
}

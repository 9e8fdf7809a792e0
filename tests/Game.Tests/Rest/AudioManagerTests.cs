/*
 * Tests AudioManager on a host object built fresh for each test, reading back the AudioSource
 * components it carries. The BGM test takes source 0 as the intro and source 1 as the looping
 * part. The SE test expects eight sources, handed out from the first idle one. Dispose destroys
 * the host and steps once so the destroy takes effect before the next test.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AudioManagerTests : System.IDisposable
{
    readonly GameObject host_;
    readonly AudioSource[] sources_;

    public AudioManagerTests(AssetHostFixture host)
    {
        host.UseDataFolder();
        host_ = new GameObject("AudioManager");
        host_.AddComponent<AudioManager>();
        // Read right after AddComponent, so the manager's sources must exist by then.
        sources_ = host_.GetComponents<AudioSource>();
    }

    public void Dispose()
    {
        Object.Destroy(host_);
        EngineLoop.Step();
    }

    [Fact]
    public void ABgmWithALoopPointPlaysItsIntroThenItsLoopPartOnTheAudioClock()
    {
        AudioManager.PlayBgm("BTitle", 0f);
        Assert.True(EngineLoop.RunUntil(() => AudioManager.Instance.PlayingBgmName == "BTitle"));
        var intro = sources_[0];
        var loop = sources_[1];
        Assert.Equal("BTitle", intro.clip.name);
        Assert.Equal("BTitle_Loop", loop.clip.name);
        Assert.True(loop.loop);

        // The shipped loop point ends at sample 882000 of 44100 Hz: 20 s after the start.
        var start = AudioSettings.dspTime;
        // 20.5 s on the audio clock after a 20 s intro means the loop has played for about 0.5 s.
        Assert.True(EngineLoop.RunUntil(() => AudioSettings.dspTime - start >= 20.5, 60f));
        Assert.False(intro.isPlaying);
        Assert.True(loop.isPlaying);
        // The range around 0.5 s allows for frame timing.
        Assert.InRange(loop.time, 0.3f, 0.7f);

        AudioManager.StopBgm(0f);
        // An empty name means no BGM is playing.
        Assert.True(EngineLoop.RunUntil(() => AudioManager.Instance.PlayingBgmName == string.Empty));
        Assert.False(loop.isPlaying);
        Assert.Null(loop.clip);
    }

    [Fact]
    public void EachSeTakesTheFirstIdleSourceAndAFullPoolCutsTheFirst()
    {
        var played = new System.Collections.Generic.List<AudioSource>();
        for (var i = 0; i < 8; i++)
        {
            played.Add(AudioManager.PlaySe(Se.SClick));
        }
        Assert.Equal(8, new System.Collections.Generic.HashSet<AudioSource>(played).Count);
        Assert.All(played, s => Assert.True(s.isPlaying && s.clip.name == "SClick"));
        // With all eight busy, a plain call cuts the first source; with a second argument of 3 the
        // call returns played[3] instead.
        Assert.Same(played[0], AudioManager.PlaySe(Se.SClick));
        Assert.Same(played[3], AudioManager.PlaySe(Se.SClick, 3));

        // The 1 s clip ends and frees its source.
        EngineLoop.RunFrames(70);
        Assert.Same(played[0], AudioManager.PlaySe(Se.SClick));
        // Once freed, the sources are handed out again in order from the first.
        Assert.Same(played[1], AudioManager.PlaySe(Se.SClick));
    }
}

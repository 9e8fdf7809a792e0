using UnityEngine;
using UnityEngine.UI;
using Xunit;

public partial class QuestFlowTests
{
    /// <summary>
    /// The map starts its settings window with no exception; the player opens it from the footer's menu, moves the BGM
    /// slider, which the audio settings read back, and closes it.
    /// </summary>
    [Fact]
    public void SettingWindowOpensFromTheFooterAndChangesTheBgmVolume()
    {
        Assert.Empty(MenuFrameTests.Exceptions(() =>
        {
            Begin(Sally());
            UntilMovable();
            var buttons = MapHud.Instance.Footer.transform.Find("MapBtnGroup");
            buttons.Find("BtnPurify").GetComponent<Button>().onClick.Invoke();
            buttons.Find("MenuBtnGroup/MenuSwitching/Layout/Setting").GetComponent<Button>().onClick.Invoke();

            var window = MapHud.Instance.Footer.transform.Find("Menus/Setting/MapMenu");
            Assert.True(EngineLoop.RunUntil(() => window.GetComponent<Animator>().IsState("Show"), 5f));
            Assert.Equal(MapGameState.Option, MapBody.GameState);
            window.Find("ScrollView/Viewport/Content/SoundSetting/ContentSpace/BGM/Slider").GetComponent<Slider>().value = 0.2f;
            Assert.Equal(0.2f, Singleton<MenuLocalDataUtility>.Instance.GetAudioVolume(MenuLocalDataUtility.Audio.BGM));

            window.Find("BtnCancelSpace/BtnCancel").GetComponent<ExButton>().onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => !window.gameObject.activeSelf, 5f));
            Assert.Equal(MapGameState.Move, MapBody.GameState);
        }));
    }
}

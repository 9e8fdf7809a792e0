using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A new player's introduction in the Menu scene: the tutorial's map action asks the name, which the game checks and
/// sends, with the shipped views, map action and prohibited words against the stand-in web server.
/// </summary>
[Collection("Engine")]
public class IntroductionTests : MenuPlayer, System.IDisposable
{
    public IntroductionTests(AssetHostFixture host) : base(host)
    {
        Load();
    }

    public new void Dispose()
    {
        MenuFrameTests.LeaveScenes();
        base.Dispose();
    }

    [Fact]
    public void TheIntroductionAsksTheNameRefusesAnEmptyAndAProhibitedOneAndSendsTheName()
    {
        // A device that has not played the introduction yet comes from the title to it.
        Singleton<LocalSaveData.Body>.Instance.Clear();
        MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        MenuFrameTests.StartMenuScene();
        EngineLoop.Step();
        // The Scenario scene that MenuRoot loads holds the message HUD with its input window (the scene is not
        // written), whose field's font draws the kana.
        QuestFlowTests.ScenarioSceneContent();
        var window = MapMessageHud.Instance.transform.Find("MapInputWindow/PosInputWindow/InputWindow");
        var field = window.Find("InputField").GetComponent<TMP_InputField>();
        field.fontAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
        JsonUtility.FromJsonOverwrite("{\"characters_\": \"" + new string(Enumerable.Range(0x3041, 0x53).Select(c => (char)c).ToArray()) + "\"}", field.fontAsset);
        Assert.True(EngineLoop.RunUntil(() => window.gameObject.activeInHierarchy));
        Assert.NotNull(MenuRoot.Instance.transform.Find("MenuManager/IntroductionRoot/BgTutorial"));
        var ok = window.Find("BtnOk").GetComponent<Button>();

        foreach (var refused in new[] { string.Empty, "ばか" })
        {
            field.text = refused;
            field.onEndEdit.Invoke(field.text);
            Assert.False(ok.interactable);
        }
        Assert.Equal(string.Empty, field.text);
        field.text = "たろう";
        field.onEndEdit.Invoke(field.text);
        Assert.True(ok.interactable);
        EngineLoop.RunFrames(90);
        ok.onClick.Invoke();

        Assert.True(EngineLoop.RunUntil(() => Account.Nickname == "たろう"));
        Assert.True(EngineLoop.RunUntil(() => Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.IntroEnd));
        Assert.Equal("たろう", LoadUserData.Player.Name);
    }
}

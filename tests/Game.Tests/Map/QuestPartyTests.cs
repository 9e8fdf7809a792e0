/*
 * A sally quest is brought to the movable map, and any exceptions it raises are collected. The
 * footer's four party slots are then checked to show each member's HP and SP, first with the party
 * hurt and then after an inn stay. A member's detail is opened with a tap, and the helper's with a
 * long press. Slot i is matched to party[i] by index.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public partial class QuestFlowTests
{
    [Fact]
    public void FooterShowsThePartysGaugesAndOpensAMembersDetail()
    {
        Assert.Empty(MenuFrameTests.Exceptions(() =>
        {
            Begin(Sally());
            ScenarioSceneContent();
            UntilMovable();
            var party = MapBody.GetGameData().PartyList;
            var slots = MapHud.Instance.Footer.transform.Find("PartyGroup/PartyLayout").Cast<Transform>().SelectMany(g => g.Cast<Transform>()).ToList();
            // This check is true only when every slot's HP and SP texts equal its member's current
            // values. It is polled again after each change until the timeout.
            System.Func<bool> gaugesShowTheParty = () => slots.Select((slot, i) =>
                slot.Find("BarHpSpPlayerHp").GetComponentInChildren<TMPro.TextMeshProUGUI>().text == party[i].Hp.ToString()
                && slot.Find("BarHpSpPlayerSp").GetComponentInChildren<TMPro.TextMeshProUGUI>().text == party[i].Sp.ToString()).All(x => x);
            Assert.Equal(4, slots.Count);
            Assert.True(EngineLoop.RunUntil(gaugesShowTheParty, 2f));

            // The party comes hurt to the inn; its gauges fall, and rise again with the stay.
            foreach (var member in party) { member.Hp = 1; }
            // Setting Hp to 1 directly must still reach the gauges, so the slots show 1 before the
            // stay.
            Assert.True(EngineLoop.RunUntil(gaugesShowTheParty, 2f));
            StayAtTheInn();
            Assert.True(EngineLoop.RunUntil(() => party.All(m => m.Hp == m.MaxHp) && gaugesShowTheParty(), 2f));

            // A tap on the second member's icon opens its detail; a tap on the screen closes it.
            var detail = MapCharacterStatusMenu.Instance.transform.Find("MapCharacterDetail").GetComponent<Animator>();
            var icon = slots[1].GetComponentInChildren<ExButton>();
            Assert.True(icon.enabled);
            icon.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => detail.IsState("Show"), 2f));
            // The stay set every member's Hp to MaxHp, so the detail's current value is compared
            // with MaxHp.
            Assert.Equal(party[1].MaxHp.ToString(), detail.transform.Find("CharaStatusSpace/StatusSpace/StatusGroup/Hp/ValGroup/ValCurrent").GetComponent<TMPro.TextMeshProUGUI>().text);
            MapCharacterStatusMenu.Instance.transform.Find("Tapguard").GetComponent<IgnoreRaycaster>().OnMouseUp.Invoke();
            Assert.True(EngineLoop.RunUntil(() => !detail.gameObject.activeSelf, 2f));

            // A long press on the helper's icon opens its yaorozu detail; its back button closes it.
            var helper = slots[3].GetComponentInChildren<ExButton>();
            // Enter and Down are sent without Up, so the press is held until the state switches to
            // YaorozuDetail. Only then is it released.
            var finger = new UnityEngine.EventSystems.PointerEventData(null);
            helper.OnPointerEnter(finger);
            helper.OnPointerDown(finger);
            Assert.True(EngineLoop.RunUntil(() => MapBody.GameState == MapGameState.YaorozuDetail, 2f));
            helper.OnPointerUp(finger);
            var yaorozu = MapHud.Instance.transform.Find("YaorozuDetail");
            yaorozu.GetComponentsInChildren<ExButton>().First(b => b.name == "BtnBack").onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => MapBody.IsMovable, 2f));
        }));
    }
}

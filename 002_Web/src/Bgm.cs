/// <summary>
/// Background music names; SoundTest turns each name into a playable toggle.
/// </summary>
public enum Bgm
{
	BBattle,
	BBattleBoss,
	BBattleFever,
	BBattleSuperBoss,
	BHome,
	BMap,
	BMapEmergency,
	BMapPinch,
	BSceneEnjoy,
	BSceneFaintly,
	BSceneHostility,
	BSceneImpression,
	BSceneMystery,
	BSceneSad,
	BTitle,
}

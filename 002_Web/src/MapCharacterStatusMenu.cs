/*
 * Singleton that forwards character-status requests to the detail window found under its
 * transform. Open is skipped when the same character is already current, and close runs only while
 * a character is current, so repeated calls do nothing.
 */
using UnityEngine;

public class MapCharacterStatusMenu : SingletonBehaviour<MapCharacterStatusMenu>
{
    private CachedComponentFinder<MapCharacterDetailWindow> cachedCharaWindow_ = new CachedComponentFinder<MapCharacterDetailWindow>(string.Empty);

    private MapCharacterDetailWindow CachedCharaWindow { get { return cachedCharaWindow_.GetComponent(transform); } }

    public MapCharacterDetailWindow CharacterDetailWindow { get { return CachedCharaWindow; } }

    public void OpenCharaStatus(QuestCharacterData chara)
    {
        if (chara != CachedCharaWindow.CurrentChara)
        {
            CachedCharaWindow.Open(chara);
        }
    }

    public void CloseCharaStatus()
    {
        if (CachedCharaWindow.CurrentChara != null)
        {
            CachedCharaWindow.Close();
        }
    }
}

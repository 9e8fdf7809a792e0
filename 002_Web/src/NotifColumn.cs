/*
 * Fills one multiplayer notification row. The player name is tinted with that player's colour and
 * outline from the multiplayer parameters, and one or two content texts are set; each element is
 * found by path under the row transform. Setup also returns the same content as one rich-text
 * string with the name wrapped in a colour tag.
 */
using UnityEngine;
using TMPro;

class NotifColumn
{
    Transform parent_;
    CachedComponentFinder<TextMeshProUGUI> playerName_;
    CachedComponentFinder<RichOutlineForTMP> playerNameOutline_;
    CachedComponentFinder<TextMeshProUGUI> text1_;
    CachedComponentFinder<TextMeshProUGUI> text2_;

    public NotifColumn(Transform tr, string playerNamePath, string contentPath1, string contentPath2 = null)
    {
        parent_ = tr;
        playerName_ = new CachedComponentFinder<TextMeshProUGUI>(playerNamePath);
        playerNameOutline_ = new CachedComponentFinder<RichOutlineForTMP>(playerNamePath);
        text1_ = new CachedComponentFinder<TextMeshProUGUI>(contentPath1);
        // The second path is optional; without it text2_ stays null and assignments to Text2 do
        // nothing.
        if(contentPath2 != null)
            text2_ = new CachedComponentFinder<TextMeshProUGUI>(contentPath2);
    }

    string PlayerName
    {
        set
        {
            playerName_.GetComponent(parent_).N(s => s.text = value);
        }
    }

    Color PlayerNameColor
    {
        set
        {
            playerName_.GetComponent(parent_).N(s => s.color = value);
        }
    }

    Color PlayerNameOutlineColor
    {
        set
        {
            playerNameOutline_.GetComponent(parent_).N(s => s.outLineColor_ = value);
        }
    }

    string Text1
    {
        set
        {
            text1_.GetComponent(parent_).N(t => t.text = value);
        }
    }

    string Text2
    {
        set
        {
            text2_.N(x => x.GetComponent(parent_).N(t => t.text = value));
        }
    }

    public string Setup(int playerId, string playerName, string text1, string text2 = null)
    {
        // The row is activated before its texts and colours are set.
        SetActive(true);

        var playerColor = MapBody.MultiParam.N(m => m.GetPlayerColor(playerId));
        PlayerNameColor = playerColor;
        PlayerNameOutlineColor = MapBody.MultiParam.N(m => m.GetPlayerOutlineColor(playerId));
        PlayerName = playerName;
        Text1 = text1;
        Text2 = text2;

        // Example: colour FF0000FF, name "P1" and text1 " joined" give
        // "<color=#FF0000FF>P1</color> joined"; a null text2 adds nothing.
        return string.Format("<color=#{0}>{1}</color>{2}{3}", ColorUtility.ToHtmlStringRGBA(playerColor), playerName, text1, text2 ?? string.Empty);
    }

    public void SetActive(bool enable)
    {
        parent_.gameObject.SetActive(enable);
    }
}

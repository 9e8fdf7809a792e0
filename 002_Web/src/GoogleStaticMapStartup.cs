using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoogleStaticMapStartup : MonoBehaviour
{
    private IEnumerator Start()
    {
        var image = GameObject.Find("Canvas/Image").GetComponent<Image>();
        var www = new WWW(GoogleStaticMapLoader.Host + "/maps/api/staticmap?&center=35.732773%2C139.728223&zoom=15&size=512x512&sensor=false&maptype=terrain&style=feature:all|element:labels|visibility:off");

        // Waits for the download to finish; the texture is read only when no error occurred.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            yield break;
        }

        Texture2D texture = www.texture;
        // The sprite covers the whole texture, and its pivot is the default Vector2, the
        // bottom-left corner.
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
        image.SetNativeSize();
        // Setting both anchors to the parent's middle with a zero anchoredPosition centers the
        // natively sized image.
        image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        image.rectTransform.anchoredPosition = new Vector2(0, 0);
    }
}

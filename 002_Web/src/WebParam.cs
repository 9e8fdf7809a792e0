/*
 * Holds server base URLs, a key name and a stage ID in a ScriptableObject asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/WebParam", fileName = "WebParam")]
public class WebParam : ScriptableObject
{
    /// <summary>
    /// Loads the asset named WebParam from a Resources folder on each call.
    /// </summary>
    public static WebParam Get()
    {
        return Resources.Load<WebParam>("WebParam");
    }

    public int vulcanStageId_;
    public string gameServerBaseURL_ = string.Empty;
    public string bralavexBaseURL_ = string.Empty;
    public string bralavexKeyName_ = string.Empty;
    public string vulcanBaseURL_ = string.Empty;
}

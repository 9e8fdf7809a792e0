// Stand-in for TMPro.TextMeshProUGUI: the TextMesh Pro text of the UI (nothing is drawn).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}

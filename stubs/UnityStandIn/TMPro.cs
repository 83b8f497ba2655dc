// Stand-in for TextMesh Pro (TMPro): a text on a UI element or in the world, about 10 units
// wide a character. Written from the game's calls; not TextMesh Pro's code.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";

        public float preferredWidth => (text ?? "").Length * 10f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}

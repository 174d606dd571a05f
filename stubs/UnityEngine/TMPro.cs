// Stands in for TextMesh Pro (TMPro): the UI text component, holding its text.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}

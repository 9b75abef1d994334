// Stand-in for TextMesh Pro (TMPro): world and UI text with a font asset.
using UnityEngine;

namespace TMPro {
    public class TextMeshProFont : Object { }

    public class TextMeshPro : Behaviour {
        public string text = "";
        public TextMeshProFont font;
    }

    public class TextMeshProUGUI : Behaviour {
        public string text = "";
        public TextMeshProFont font;
        public Color color = Color.white;
    }
}

// Small working replacement of TextMesh Pro (TMPro: TextMeshPro, TextMeshProUGUI, TMP_FontAsset), written from the
// scripts' calls: the text components hold what the scripts set; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public bool richText = true;
        public Color color = Color.white;
        public float fontSize = 36f;
        public TMP_FontAsset font;

        // The alpha of the text's colour.
        public float alpha
        {
            get { return color.a; }
            set { color.a = value; }
        }

        public void SetText(string text)
        {
            this.text = text;
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

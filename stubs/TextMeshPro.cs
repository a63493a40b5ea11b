// Stand-in for the TextMeshPro text component (TMPro.TextMeshProUGUI): it keeps its text and counts
// the characters that show, rich-text tags left out and each sprite tag counted as one.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public int maxVisibleCharacters = 99999;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        public void SetText(string sourceText) => text = sourceText;

        public void ForceMeshUpdate()
        {
            string shown = Regex.Replace(text ?? "", "<sprite=[^>]*>", "#");
            textInfo.characterCount = Regex.Replace(shown, "<[^>]*>", "").Length;
        }
    }
}

/*
 * Stand-in for TextMeshPro (TMPro; not its code), with only what the game calls: the 3D text
 * TextMeshPro holds its text, font size and colour (from Graphic); nothing is drawn.
 */
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshPro : Graphic
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36f;
    }
}

// Stand-in for the TextMesh Pro text component: the text and its alpha, nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = string.Empty;
        public float alpha = 1f;
    }
}

// Stand-in for TextMesh Pro (TMPro): the text component and font asset, holding what is set on them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
        public Material material = new Material();
        public List<TMP_FontAsset> fallbackFontAssetTable;
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;
        public Material fontSharedMaterial;
        public bool isRightToLeftText;
        public bool enableAutoSizing;
        public float fontSizeMin;
        public float fontSizeMax;

        // Kept out of line so that callers go through Harmony's patch.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }
    }
}

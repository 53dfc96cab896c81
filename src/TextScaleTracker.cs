using TMPro;
using UnityEngine;

namespace ArabicLocalizationMod
{
    /// <summary>
    /// Auto-sized text can't take a size tag, so its size bounds are scaled instead, once per object.
    /// </summary>
    public class TextScaleTracker : MonoBehaviour
    {
        bool scaled;
        float originalMin;
        float originalMax;

        public void CheckAndScale(TMP_Text text)
        {
            // Setting the text again must not compound the multiplier.
            if (scaled) return;
            originalMin = text.fontSizeMin;
            originalMax = text.fontSizeMax;
            text.fontSizeMin *= LocalizationPlugin.CustomFontSizeMultiplier.Value;
            text.fontSizeMax *= LocalizationPlugin.CustomFontSizeMultiplier.Value;
            scaled = true;
        }

        public void RestoreScale(TMP_Text text)
        {
            text.fontSizeMin = originalMin;
            text.fontSizeMax = originalMax;
            scaled = false;
        }
    }
}

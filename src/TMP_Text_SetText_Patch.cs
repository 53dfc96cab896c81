/*
 * Rewrites every string passed to TextMeshPro's SetText(string, bool) before the original method
 * runs, so the game's text is translated and shown correctly in Arabic. The replacement text comes
 * from an exact-match table, or else from the first matching regex rule. If the result contains
 * Arabic letters, it is shaped, and the component is switched to right-to-left, given the custom
 * font and scaled. Any other text has its right-to-left flag cleared and any earlier auto-size
 * scaling undone.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using ArabicSupport;

namespace ArabicLocalizationMod
{
    [HarmonyPatch(typeof(TMP_Text), "SetText", new Type[] { typeof(string), typeof(bool) })]
    public static class TMP_Text_SetText_Patch
    {
        // Because sourceText is taken by ref, each reassignment here becomes the string the
        // original SetText receives.
        static void Prefix(TMP_Text __instance, ref string sourceText)
        {
            // Null or empty text returns at once, so the component's direction, font and size are
            // left unchanged.
            if (string.IsNullOrEmpty(sourceText)) return;

            // The exact lookup is skipped in key-only mode; a miss, or key-only mode, falls
            // through to the regex rules.
            if (!LocalizationPlugin.UseKeyOnlyTranslation.Value && LocalizationPlugin.TranslatedStringToString.TryGetValue(sourceText, out string trans))
            {
                sourceText = trans;
            }
            else
            {
                // Only the first pattern that matches, in enumeration order, is applied;
                // Regex.Replace then rewrites every match of that one pattern.
                foreach (var kvp in LocalizationPlugin.RegexTranslations)
                {
                    if (Regex.IsMatch(sourceText, kvp.Key))
                    {
                        sourceText = Regex.Replace(sourceText, kvp.Key, kvp.Value);
                        break;
                    }
                }
            }

            // The check runs on the translated text, so an English source whose translation is
            // Arabic still gets the Arabic handling.
            if (LocalizationPlugin.HasArabicCharacters(sourceText))
            {
                if (LocalizationPlugin.EnableShaping.Value)
                {
                    // The shaping library is only used to produce the connected letter forms.
                    // Right-to-left ordering is handled via TMP's isRightToLeftText.
                    sourceText = ArabicSupport.ArabicFixer.FixShapeOnly(sourceText, true, true);
                }

                if (__instance != null)
                {
                    if (LocalizationPlugin.EnableRTL.Value)
                    {
                        __instance.isRightToLeftText = true;
                        // Numerals are adjusted only when right-to-left is on.
                        sourceText = LocalizationPlugin.FixNumerals(sourceText);
                    }
                    else
                    {
                        __instance.isRightToLeftText = false;
                    }

                    // The custom font is shared by every component, so its fallback table collects
                    // each distinct original font once; the Contains check prevents duplicates
                    // across repeated calls.
                    if (LocalizationPlugin.CustomArabicFont != null && __instance.font != LocalizationPlugin.CustomArabicFont)
                    {
                        // Add original font as fallback to handle missing glyphs
                        if (__instance.font != null && __instance.font != LocalizationPlugin.CustomArabicFont)
                        {
                            if (LocalizationPlugin.CustomArabicFont.fallbackFontAssetTable == null)
                                LocalizationPlugin.CustomArabicFont.fallbackFontAssetTable = new List<TMP_FontAsset>();
                            if (!LocalizationPlugin.CustomArabicFont.fallbackFontAssetTable.Contains(__instance.font))
                                LocalizationPlugin.CustomArabicFont.fallbackFontAssetTable.Add(__instance.font);
                        }
                        
                        __instance.font = LocalizationPlugin.CustomArabicFont;
                        if (LocalizationPlugin.CustomArabicFont.material != null)
                            __instance.fontSharedMaterial = LocalizationPlugin.CustomArabicFont.material;
                    }

                    // A multiplier of exactly 1.0 disables all scaling.
                    if (LocalizationPlugin.CustomFontSizeMultiplier.Value != 1.0f)
                    {
                        if (__instance.enableAutoSizing)
                        {
                            // One tracker is attached per GameObject and reused on later calls.
                            TextScaleTracker tracker = __instance.GetComponent<TextScaleTracker>();
                            if (tracker == null)
                            {
                                tracker = __instance.gameObject.AddComponent<TextScaleTracker>();
                            }
                            tracker.CheckAndScale(__instance);
                        }
                        else
                        {
                            // Text that already starts with a size tag and ends with its closing
                            // tag is not wrapped again, which stops tags nesting on repeated
                            // calls; for example, a multiplier of 1.25 gives
                            // "<size=125%>…</size>".
                            if (!sourceText.StartsWith("<size=") || !sourceText.EndsWith("</size>"))
                            {
                                float sizePercentage = LocalizationPlugin.CustomFontSizeMultiplier.Value * 100f;
                                sourceText = $"<size={sizePercentage:0}%>{sourceText}</size>";
                            }
                        }
                    }
                }
            }
            else
            {
                if (__instance != null)
                {
                    __instance.isRightToLeftText = false;
                    if (LocalizationPlugin.CustomFontSizeMultiplier.Value != 1.0f && __instance.enableAutoSizing)
                    {
                        TextScaleTracker tracker = __instance.GetComponent<TextScaleTracker>();
                        // Scaling is restored only if a tracker was attached earlier, during
                        // Arabic text.
                        if (tracker != null) tracker.RestoreScale(__instance);
                    }
                }
            }
        }
    }
}

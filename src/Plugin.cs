/*
 * Swaps the game's dialogue lines, fonts and text rendering for Arabic versions using Harmony
 * postfixes that edit results after the original methods run. The GetLines postfix replaces the
 * lines with those stored under the same id in LocalizationPlugin.TranslatedDictionary. When no
 * translation exists and extraction is enabled, it records the original text once per id and saves
 * it. The font postfixes return the custom font whenever one is loaded. The text-component patch
 * hooks lifecycle methods on two component types and switches Arabic text to the custom font,
 * applying right-to-left handling according to the RTL setting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using TMPro;

namespace ArabicLocalizationMod
{
    /// <summary>
    /// Patch to intercept dialogue lookup by ID
    /// </summary>
    [HarmonyPatch(typeof(DialogueManager), "GetLines")]
    public static class DialogueManager_GetLines_Patch
    {
        /// <summary>
        /// Runs after the original GetLines, so __result already holds the game's lines and can be
        /// overwritten.
        /// </summary>
        static void Postfix(string id, ref string[] __result)
        {
            if (string.IsNullOrEmpty(id)) return;

            if (LocalizationPlugin.TranslatedDictionary.TryGetValue(id, out string[] customLines))
            {
                LocalizationPlugin.Logger.LogInfo($"[LocalizationMod] Translating ID: {id} (Found {customLines.Length} lines)");
                __result = customLines;
            }
            else
            {
                // Harvest text if extraction is enabled
                if (LocalizationPlugin.EnableStringExtraction.Value)
                {
                    // The ContainsKey check records and saves each missing id only once, so
                    // repeated lookups skip the save.
                    if (!LocalizationPlugin.UntranslatedText.ContainsKey(id))
                    {
                        // Lines ["Hi","Bye"] join into "Hi\nBye", and a null or empty result
                        // stores "".
                        string originalText = (__result != null && __result.Length > 0) ? string.Join("\n", __result) : "";
                        // Only the first 50 characters are logged, followed by "..." when the text
                        // is longer.
                        LocalizationPlugin.Logger.LogInfo($"[LocalizationMod] ID not found in translations: {id}. Extracted original text: {(originalText.Length > 50 ? originalText.Substring(0, 50) + "..." : originalText)}");
                        
                        LocalizationPlugin.UntranslatedText[id] = originalText;
                        LocalizationPlugin.SaveUntranslated();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Patches to force custom font on dialogue text
    /// </summary>
    [HarmonyPatch(typeof(DialogueManager), "GetCurrentFont")]
    public static class DialogueManager_GetCurrentFont_Patch
    {
        static void Postfix(ref TMP_FontAsset __result)
        {
            // A null custom font leaves the game's own font in place.
            if (LocalizationPlugin.CustomArabicFont != null)
            {
                __result = LocalizationPlugin.CustomArabicFont;
            }
        }
    }

    [HarmonyPatch(typeof(DialogueManager), "GetCurrentBossFont")]
    public static class DialogueManager_GetCurrentBossFont_Patch
    {
        static void Postfix(ref TMP_FontAsset __result)
        {
            if (LocalizationPlugin.CustomArabicFont != null)
            {
                __result = LocalizationPlugin.CustomArabicFont;
            }
        }
    }

    /// <summary>
    /// Patch to force custom font and RTL on all LocText / LocTextTMP components
    /// </summary>
    [HarmonyPatch]
    public static class LocText_Interference_Patch
    {
        /// <summary>
        /// Tries each name pair and keeps only the types and methods that resolve.
        /// </summary>
        static IEnumerable<System.Reflection.MethodBase> TargetMethods()
        {
            var methods = new List<System.Reflection.MethodBase>();

            string[] compNames = { "LocTextTMP", "LocText" };
            foreach (string compName in compNames)
            {
                Type targetType = AccessTools.TypeByName(compName);
                if (targetType != null)
                {
                    string[] methodNames = { "Awake", "OnEnable", "Refresh", "UpdateText" };
                    foreach (string methodName in methodNames)
                    {
                        var method = AccessTools.Method(targetType, methodName);
                        if (method != null)
                        {
                            methods.Add(method);
                        }
                    }
                }
            }

            return methods;
        }

        /// <summary>
        /// __instance is typed as MonoBehaviour so that one postfix fits methods on both component
        /// types.
        /// </summary>
        static void Postfix(MonoBehaviour __instance)
        {
            if (LocalizationPlugin.CustomArabicFont == null) return;

            TMP_Text textComp = __instance.GetComponent<TMP_Text>();
            if (textComp == null) return;

            // Only text that contains Arabic characters is changed, and all other text keeps its
            // font.
            if (LocalizationPlugin.HasArabicCharacters(textComp.text))
            {
                if (textComp.font != LocalizationPlugin.CustomArabicFont)
                {
                    textComp.font = LocalizationPlugin.CustomArabicFont;
                }

                if (LocalizationPlugin.CustomArabicFont.material != null)
                {
                    // The shared material is taken from the custom font so that it matches the
                    // font asset just assigned.
                    textComp.fontSharedMaterial = LocalizationPlugin.CustomArabicFont.material;
                }

                if (LocalizationPlugin.EnableRTL.Value)
                {
                    textComp.isRightToLeftText = true;
                    // SafeFix runs first, and its output goes through FixNumerals before it is
                    // written back.
                    textComp.text = LocalizationPlugin.FixNumerals(LocalizationPlugin.SafeFix(textComp.text));
                }
                else
                {
                    // With RTL disabled, the flag is cleared and the text is left unprocessed.
                    textComp.isRightToLeftText = false;
                }
            }
        }
    }
}

/*
 * Loads everything the Harmony patches read into static members, so patched methods reach it
 * without holding the plugin. Awake binds five settings, reads four tab-separated files from
 * beside the DLL through ReadPairs, and loads the first font asset of the arabicfont bundle. Only
 * then does it call PatchAll, so the tables are filled before any patched method runs.
 * SaveUntranslated writes UntranslatedText back in the format ReadPairs reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using TMPro;

namespace ArabicLocalizationMod
{
    /// <summary>
    /// Started by BepInEx; holds the settings, translations and font that the patches use.
    /// </summary>
    [BepInPlugin(GUID, "Arabic Localization", "1.0.0")]
    public class LocalizationPlugin : BaseUnityPlugin
    {
        public const string GUID = "arabic.localization.mod";

        /// <summary>
        /// Hides the base class's instance logger with a static copy, assigned first in Awake, so
        /// static helpers such as SafeFix can log.
        /// </summary>
        internal static new ManualLogSource Logger;

        /// <summary>
        /// These entries are null until Awake binds them, so reading Value earlier throws.
        /// </summary>
        public static ConfigEntry<bool> EnableStringExtraction;
        public static ConfigEntry<bool> UseKeyOnlyTranslation;
        public static ConfigEntry<bool> EnableShaping;
        public static ConfigEntry<bool> EnableRTL;
        public static ConfigEntry<float> CustomFontSizeMultiplier;

        /// <summary>
        /// A line "intro", tab, "A\nB" in dialogue.txt becomes intro -&gt; { "A", "B" }: ReadPairs
        /// turns the two characters \n into a newline, and Awake splits on it.
        /// </summary>
        public static Dictionary<string, string[]> TranslatedDictionary = new Dictionary<string, string[]>();
        public static Dictionary<string, string> TranslatedStringToString = new Dictionary<string, string>();
        /// <summary>
        /// A list, not a dictionary, so file order is kept and repeated patterns stay.
        /// </summary>
        public static List<KeyValuePair<string, string>> RegexTranslations = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Seeded from untranslated.txt, so records from earlier runs survive when SaveUntranslated
        /// rewrites the whole file.
        /// </summary>
        public static Dictionary<string, string> UntranslatedText = new Dictionary<string, string>();
        /// <summary>
        /// Null when the bundle file is missing or holds no font asset.
        /// </summary>
        public static TMP_FontAsset CustomArabicFont;

        // The translation files and the font bundle sit beside the plugin's DLL.
        static readonly string folder = Path.GetDirectoryName(typeof(LocalizationPlugin).Assembly.Location);

        void Awake()
        {
            Logger = base.Logger;
            EnableStringExtraction = Config.Bind("General", "EnableStringExtraction", false, "Record untranslated dialogue IDs");
            UseKeyOnlyTranslation = Config.Bind("General", "UseKeyOnlyTranslation", false, "Skip strings.txt");
            EnableShaping = Config.Bind("General", "EnableShaping", true, "Join the Arabic letters");
            EnableRTL = Config.Bind("General", "EnableRTL", true, "Right to left");
            CustomFontSizeMultiplier = Config.Bind("General", "CustomFontSizeMultiplier", 1.0f, "Scale of Arabic text");

            // When a key is repeated in one file, the last text wins, since the indexer
            // overwrites.
            foreach (var pair in ReadPairs("dialogue.txt")) TranslatedDictionary[pair.Key] = pair.Value.Split('\n');
            foreach (var pair in ReadPairs("strings.txt")) TranslatedStringToString[pair.Key] = pair.Value;
            RegexTranslations = ReadPairs("regex.txt");
            foreach (var pair in ReadPairs("untranslated.txt")) UntranslatedText[pair.Key] = pair.Value;

            // The ?. covers a missing bundle file, and FirstOrDefault covers a bundle with no
            // font.
            CustomArabicFont = AssetBundle.LoadFromFile(Path.Combine(folder, "arabicfont"))?.LoadAllAssets<TMP_FontAsset>().FirstOrDefault();
            if (CustomArabicFont == null)
            {
                Logger.LogWarning("[LocalizationMod] No Arabic font in arabicfont; the game keeps its fonts.");
            }

            // PatchAll with no arguments applies the patch classes of the calling assembly, this
            // one.
            new Harmony(GUID).PatchAll();
            Logger.LogInfo($"[LocalizationMod] Loaded {TranslatedDictionary.Count} dialogues, {TranslatedStringToString.Count} strings, {RegexTranslations.Count} patterns.");
        }

        /// <summary>
        /// Reads one key and text a line, split at the first tab, in file order.
        /// </summary>
        static List<KeyValuePair<string, string>> ReadPairs(string fileName)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            string path = Path.Combine(folder, fileName);
            // Each file is optional: a missing one gives an empty list.
            if (!File.Exists(path)) return pairs;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                // Only the first tab splits, so later tabs stay in the text, and a line that
                // starts with a tab gives an empty key.
                if (tab < 0) continue;
                pairs.Add(new KeyValuePair<string, string>(line.Substring(0, tab), line.Substring(tab + 1).Replace("\\n", "\n")));
            }
            return pairs;
        }

        public static void SaveUntranslated()
        {
            // Escapes newlines back to \n, so each entry stays on one line for ReadPairs.
            File.WriteAllLines(Path.Combine(folder, "untranslated.txt"), UntranslatedText.Select(pair => pair.Key + "\t" + pair.Value.Replace("\n", "\\n")));
        }

        /// <summary>
        /// Null or empty text gives false.
        /// </summary>
        public static bool HasArabicCharacters(string text)
        {
            // The presentation forms count too, so text that is already shaped is still seen as Arabic.
            return !string.IsNullOrEmpty(text) && text.Any(c => (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC'));
        }

        /// <summary>
        /// TextMesh Pro lays right-to-left text out reversed, so each run of digits is reversed here to
        /// read the right way; rich-text tags are left alone.
        /// </summary>
        public static string FixNumerals(string text)
        {
            // The text must not be null. For example, "ab 12 c" gives "ab 21 c": each digit goes
            // to the front of digits, and the run is written out before the next non-digit or at
            // the end.
            var result = new StringBuilder(text.Length);
            var digits = new StringBuilder();
            bool inTag = false;
            foreach (char c in text)
            {
                // '<' is tested before the digit check, so digits up to the next '>' (as in
                // <size=150%>) are tag text and keep their order.
                if (c == '<') inTag = true;
                else if (c == '>') inTag = false;
                if (!inTag && ((c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669')))
                {
                    digits.Insert(0, c);
                    continue;
                }
                result.Append(digits).Append(c);
                digits.Clear();
            }
            return result.Append(digits).ToString();
        }

        public static string SafeFix(string text)
        {
            // Null or empty text, or shaping turned off, comes back as given.
            if (string.IsNullOrEmpty(text) || !EnableShaping.Value) return text;
            try
            {
                return ArabicSupport.ArabicFixer.FixShapeOnly(text, true, true);
            }
            catch (Exception e)
            {
                // A failure costs only the shaping: the caller gets the unshaped text.
                Logger.LogWarning($"[LocalizationMod] Shaping failed, text left unshaped: {e.Message}");
                return text;
            }
        }
    }
}

// The start: plays BepInEx's and the game's part, with the translation files in sample/.
using System;
using ArabicLocalizationMod;
using TMPro;
using UnityEngine;

// As BepInEx does: the plugin is put on a GameObject, which calls its Awake.
new GameObject().AddComponent<LocalizationPlugin>();

var dialogue = new GameObject().AddComponent<DialogueManager>();
dialogue.Lines["intro"] = new[] { "Welcome.", "The road is long." };
dialogue.Lines["outro"] = new[] { "Farewell." };
dialogue.CurrentFont = new TMP_FontAsset { name = "GameFont" };
dialogue.CurrentBossFont = new TMP_FontAsset { name = "BossFont" };
Console.WriteLine($"Dialogue font: {dialogue.GetCurrentFont().name}, boss font: {dialogue.GetCurrentBossFont().name}");

foreach (string arg in args)
{
    string[] lines = dialogue.GetLines(arg);
    if (lines != null) Console.WriteLine($"GetLines({arg}): {string.Join(" / ", lines)}");

    var text = new GameObject().AddComponent<TMP_Text>();
    text.font = dialogue.CurrentFont;
    text.SetText(arg, true);
    Console.WriteLine($"SetText({arg}): {text.text} | RTL: {text.isRightToLeftText} | font: {text.font.name}");
}

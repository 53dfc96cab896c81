/*
 * Writes small translation files and an empty font bundle into the test output folder. The static
 * constructor then adds the plugin once, so its Awake loads these files and patches the stubs.
 * Each test calls a patched method and checks the translated text, fonts, right-to-left layout,
 * size scaling or extraction file.
 */
using System;
using System.IO;
using ArabicLocalizationMod;
using TMPro;
using UnityEngine;
using Xunit;

// Harmony patches are global, so the tests share one class and set back the settings they change.
public class PluginTests
{
    /// <summary>
    /// Expected form of "سلام 12" in a size tag: joined letters with a lam-alef ligature, and 12 as
    /// Arabic-Indic digits written 2 then 1.
    /// </summary>
    const string Shaped = "<size=150%>\uFEB3\uFEFC\uFEE1 \u0662\u0661</size>"; // shaped, number reversed
    static readonly string folder = AppContext.BaseDirectory;
    static readonly DialogueManager game = new GameObject().AddComponent<DialogueManager>();

    static PluginTests()
    {
        // The escaped \n gives two lines; "no tab here" is skipped, which leaves one dialogue, as
        // the last test checks.
        File.WriteAllText(folder + "dialogue.txt", "intro\tسلام\\nكتب\nno tab here\n");
        File.WriteAllText(folder + "strings.txt", "Start\tGo\nWin 12\tسلام 12\n");
        // The first two patterns both match "Level 12", and the earlier one wins, giving "L12".
        // "^Start$" is reached only when strings.txt is skipped.
        File.WriteAllText(folder + "regex.txt", "^Level (\\d+)$\tL$1\nLevel\tX\n^Start$\tBegin\n");
        File.WriteAllText(folder + "arabicfont", "");
        // Awake reloads this file, so records from earlier runs would otherwise show up in the
        // extraction test.
        File.Delete(folder + "untranslated.txt");
        new GameObject().AddComponent<LocalizationPlugin>();
    }

    static TMP_Text Show(string source, TMP_Text text = null)
    {
        text = text ?? new GameObject().AddComponent<TMP_Text>();
        text.SetText(source, true);
        return text;
    }

    [Fact]
    public void GetLinesGivesTheTranslatedLines()
    {
        Assert.Equal(new[] { "سلام", "كتب" }, game.GetLines("intro"));
    }

    [Fact]
    public void ExtractionRecordsAnUnknownIdOnceAndOnlyWhenOn()
    {
        game.Lines["quest"] = new[] { "Go", "now" };
        LocalizationPlugin.EnableStringExtraction.Value = true;
        // This call records quest with its current lines. The second call after the change doesn't
        // replace the record, and "other" isn't recorded while extraction is off.
        game.GetLines("quest");
        game.Lines["quest"] = new[] { "changed" };
        game.GetLines("quest");
        LocalizationPlugin.EnableStringExtraction.Value = false;
        game.GetLines("other");
        Assert.Equal(new[] { "quest\tGo\\nnow" }, File.ReadAllLines(folder + "untranslated.txt"));
    }

    [Fact]
    public void DialogueFontsAreTheArabicFont()
    {
        game.CurrentFont = game.CurrentBossFont = new TMP_FontAsset();
        Assert.Same(LocalizationPlugin.CustomArabicFont, game.GetCurrentFont());
        Assert.Same(LocalizationPlugin.CustomArabicFont, game.GetCurrentBossFont());
    }

    [Fact]
    public void SetTextTranslatesByStringsElseByTheFirstMatchingPattern()
    {
        Assert.Equal("Go", Show("Start").text);
        Assert.Equal("L12", Show("Level 12").text);
        LocalizationPlugin.UseKeyOnlyTranslation.Value = true;
        string keyOnly = Show("Start").text;
        // Settings are set back before asserting, so a failed assert can't leave them changed for
        // the other tests.
        LocalizationPlugin.UseKeyOnlyTranslation.Value = false;
        Assert.Equal("Begin", keyOnly);
    }

    [Fact]
    public void ArabicTextIsShapedRightToLeftScaledAndInTheArabicFont()
    {
        var oldFont = new TMP_FontAsset();
        var text = new GameObject().AddComponent<TMP_Text>();
        text.font = oldFont;
        LocalizationPlugin.CustomFontSizeMultiplier.Value = 1.5f;
        Show("Win 12", text);
        Assert.Equal(Shaped, text.text);
        Assert.True(text.isRightToLeftText);
        Assert.Same(LocalizationPlugin.CustomArabicFont, text.font);
        Assert.Contains(oldFont, LocalizationPlugin.CustomArabicFont.fallbackFontAssetTable);

        text.enableAutoSizing = true;
        text.fontSizeMax = 10;
        // Two more SetText calls on Arabic text still give 10 × 1.5 = 15, because the bounds are
        // scaled once per object; the non-Arabic "Quit" then restores 10 and turns right-to-left
        // off.
        Show("Win 12", Show("Win 12", text));
        float scaled = text.fontSizeMax;
        Show("Quit", text);
        LocalizationPlugin.CustomFontSizeMultiplier.Value = 1f;
        Assert.Equal(15, scaled);
        Assert.Equal(10, text.fontSizeMax);
        Assert.False(text.isRightToLeftText);
    }

    [Fact]
    public void LocTextRefreshGivesArabicTextTheArabicLayout()
    {
        var locText = new GameObject().AddComponent<LocText>();
        // The text is set directly, with no SetText, so only Refresh can give it the Arabic
        // layout.
        var text = locText.gameObject.AddComponent<TMP_Text>();
        text.text = "<size=150%>سلام 12</size>";
        locText.Refresh();
        Assert.Equal(Shaped, text.text);
        Assert.True(text.isRightToLeftText);
        Assert.Same(LocalizationPlugin.CustomArabicFont, text.font);
        Assert.Same(LocalizationPlugin.CustomArabicFont.material, text.fontSharedMaterial);
    }

    [Fact]
    public void EmptyTextEmptyIdAndLinesWithoutTabChangeNothing()
    {
        // Empty text keeps the right-to-left state left by the Arabic text before it.
        Assert.True(Show("", Show("Win 12")).isRightToLeftText);

        game.Lines[""] = new[] { "x" };
        LocalizationPlugin.EnableStringExtraction.Value = true;
        // An empty ID isn't recorded, even with extraction on.
        game.GetLines("");
        LocalizationPlugin.EnableStringExtraction.Value = false;
        Assert.False(LocalizationPlugin.UntranslatedText.ContainsKey(""));
        Assert.Single(LocalizationPlugin.TranslatedDictionary);
    }
}

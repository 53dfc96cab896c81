// Stand-in for the game's own classes that the patches name. They hold only what a caller puts in them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    public Dictionary<string, string[]> Lines = new Dictionary<string, string[]>();
    public TMP_FontAsset CurrentFont;
    public TMP_FontAsset CurrentBossFont;

    // Kept out of line so that callers go through Harmony's patches.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string[] GetLines(string id) => Lines.TryGetValue(id, out string[] lines) ? lines : null;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TMP_FontAsset GetCurrentFont() => CurrentFont;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TMP_FontAsset GetCurrentBossFont() => CurrentBossFont;
}

public class LocText : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Refresh()
    {
    }
}

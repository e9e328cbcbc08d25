/*
 * Pairs a system language with its multiline localized text.
 */
using UnityEngine;

[System.Serializable]
public struct sMULTI_LANGUAGE
{
    public SystemLanguage language;

    [Multiline]
    public string text;
}

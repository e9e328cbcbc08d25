/*
 * Sets the sibling Text from a serialized table at Awake: the entry for the system language wins,
 * else the English one. A missing entry comes back as the default struct, which the comparison
 * detects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIMultiLanguageText : MonoBehaviour
{
    [SerializeField]
    private List<sMULTI_LANGUAGE> multiLanguage = new List<sMULTI_LANGUAGE>();

    private void Awake() {
        sMULTI_LANGUAGE localized = multiLanguage.Find(x => x.language == Application.systemLanguage);
        if (localized.Equals(default(sMULTI_LANGUAGE))) {
            localized = multiLanguage.Find(x => x.language == SystemLanguage.English);
        }

        GetComponent<Text>().text = localized.text;
    }
}

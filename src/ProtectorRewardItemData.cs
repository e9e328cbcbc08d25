/*
 * Inspector-set description of one reward: its type, a value and sub-value, the linked item id,
 * and requirement text in several languages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

[Serializable]
public class ProtectorRewardItemData 
{
    [SerializeField] eREWARD_TYPE type = eREWARD_TYPE.INVALID;
    public eREWARD_TYPE Type {
        get { return type; }
    }

	[SerializeField] int value = 0;
	public int Value {
		get { return value; }
	}

	[SerializeField] string subValue = string.Empty;
	public string SubValue {
		get { return subValue; }
	}

    [SerializeField] string itemId = string.Empty;
    public string ItemId {
        get { return itemId; }
    }

    [SerializeField] List<sMULTI_LANGUAGE> requirements = new List<sMULTI_LANGUAGE>();
	public string Requirement {
		get { 
			var findMine = requirements.Find(x => x.language == Application.systemLanguage);

			// Find returns the default entry when nothing matches, so a missing system language
			// falls back to English; if neither is present, the default entry's text is returned.
			if(findMine.Equals(default(sMULTI_LANGUAGE)))
				findMine = requirements.Find(x => x.language == SystemLanguage.English);

			return findMine.text;
		}
	}

}

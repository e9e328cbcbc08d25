/*
 * A common button that, after the base Awake, swaps its image sprite for the one listed for the
 * running platform; with no matching entry the existing sprite is kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlatformBaseButton : UICommonButton
{
    [Serializable]
    public struct sPlatformBaseImage {
        public RuntimePlatform platform;
        public Sprite Icon;
    }

    [SerializeField]
    Image image;
    [SerializeField]
    List<sPlatformBaseImage> imageList;

    protected override void Awake() {
        base.Awake();

        var platformImage = imageList.Find(x => x.platform == Application.platform);
        if (!platformImage.Equals(default(sPlatformBaseImage))) {
            image.sprite = platformImage.Icon;
        }
    }
}

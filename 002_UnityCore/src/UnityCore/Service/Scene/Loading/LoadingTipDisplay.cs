/*
 * Base component holding the editable tip list and the Image and Text that subclasses write tips
 * into.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Service.Scene.Loading {
public abstract class LoadingTipDisplay : UnityCoreBehaviour {
    [Serializable]
    public sealed class LoadingScreenTip {
        public Sprite image;
        public string text;
    }

    [SerializeField]
    protected LoadingScreenTip[] tips;
    [SerializeField]
    protected Image tipImage;
    [SerializeField]
    protected Text tipText;
}
}

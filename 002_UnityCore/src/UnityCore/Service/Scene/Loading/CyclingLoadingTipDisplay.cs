/*
 * Shows a random loading tip on each enable and fires the animator's Show trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Service.Scene.Loading {
public class CyclingLoadingTipDisplay : LoadingTipDisplay {
    private int index;

    private Animator animator;

    private void OnEnable() {
        index = Random.Range(0, tips.Length);
        animator = GetComponent<Animator>();

        NextTip();
    }

    private void NextTip() {
        // The index advances before a tip is shown, so with 3 tips and a random start of 2 the
        // first tip shown is index 0.
        index = (index + 1) % tips.Length;

        tipText.text =  tips[index].text;
        tipImage.sprite =  tips[index].image;
        tipImage.gameObject.SetActive(tips[index].image != null);

        animator.SetTrigger("Show");
    }
}
}

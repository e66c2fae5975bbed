/*
 * Shows the lives count after a life is lost, usually behind an ad. It then pulses the label,
 * shows the count minus one, waits timer seconds and returns to play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LifeLossRoot: MonoBehaviour
{
    public tk2dTextMesh livesLeft;
    public float timer;

    private void Start()
    {
        // The value is uniform from 0 to 1, so an ad plays about 92% of the time. Otherwise
        // ContinueGame runs at once.
        var adTime = UnityEngine.Random.Range(0f, 1f);

        if (adTime > 0.08f)
        {
            StateDispatcher.adManager.onAdComplete += ContinueGame;
            StateDispatcher.adManager.ShowAd();
        }
        else
        {
            ContinueGame();
        }

        // The label first shows the stored value. WaitDelay later shows one less, e.g. 3 and then
        // 2.
        livesLeft.text = "Lives x "
            + StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue("lives");
    }

    void Update()
    {
        
    }

    public void ContinueGame()
    {
        // Detaching here stops a later ad completion from starting a second WaitDelay.
        StateDispatcher.adManager.onAdComplete -= ContinueGame;
        StartCoroutine(WaitDelay());
    }

    IEnumerator WaitDelay()
    {
        Sequence tweenScaleSequence = DOTween.Sequence();

        tweenScaleSequence.Append(livesLeft.transform.DOScale(0.6f, 0.3f));
        tweenScaleSequence.Append(livesLeft.transform.DOScale(1f, 0.2f));

        // The pulse lasts 0.3 + 0.2 = 0.5 seconds, so the number changes just before the label is
        // back to full size.
        yield return new WaitForSeconds(0.49f);

        livesLeft.text = "Lives x "
            + (StateDispatcher.playerUpgradeProvider.attributeProvider.GetRuntimeValue("lives") - 1);

        yield return new WaitForSeconds(timer);

        StateDispatcher.gameModeProvider.ReturnToPlay();
    }

}

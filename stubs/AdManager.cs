// Stand-in for the ad service: no ad is shown; each ad completes at once.
using System;

public class AdManager
{
    public event Action onAdComplete;

    public void ShowAd()
    {
        onAdComplete?.Invoke();
    }
}

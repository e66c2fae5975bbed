using UnityEngine;
using DG.Tweening;

/// <summary>
/// Squash-and-stretch of the player's sprite: a quick change of shape, then back to normal.
/// </summary>
public class PlayerTweener
{
    Transform sprite;

    public PlayerTweener(Transform _sprite)
    {
        sprite = _sprite;
    }

    public void TweenSquishHorizontal()
    {
        Squash(new Vector3(0.7f, 1.3f, 1f));
    }

    public void TweenShrinkExpand()
    {
        Squash(new Vector3(0.8f, 0.8f, 1f));
    }

    public void TweenSplatFloor()
    {
        Squash(new Vector3(1.3f, 0.7f, 1f));
    }

    void Squash(Vector3 scale)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(sprite.DOScale(scale, 0.05f));
        sequence.Append(sprite.DOScale(Vector3.one, 0.1f));
    }
}

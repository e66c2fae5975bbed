using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A touch button: a tap reaches it through the BoxCollider2D beside it, shows it pressed, and
/// raises onUp when the touch is released on it.
/// </summary>
public class ButtonAdapter : MonoBehaviour
{
    public UnityEvent onUp = new UnityEvent();

    public void OnButtonDown()
    {
        transform.localScale = Vector3.one * 0.9f;
    }

    void OnMouseDown()
    {
        OnButtonDown();
    }

    void OnMouseUpAsButton()
    {
        transform.localScale = Vector3.one;
        onUp.Invoke();
    }
}

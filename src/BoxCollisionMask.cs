using UnityEngine;

/// <summary>
/// An axis-aligned box of the given size centred on its transform.
/// </summary>
public class BoxCollisionMask : MonoBehaviour
{
    public Vector2 size;

    public bool Overlaps(BoxCollisionMask other)
    {
        return Overlaps(other.transform.position, other.size);
    }

    public bool Overlaps(Vector3 center, Vector2 otherSize)
    {
        Vector3 d = transform.position - center;
        return Mathf.Abs(d.x) < (size.x + otherSize.x) / 2 && Mathf.Abs(d.y) < (size.y + otherSize.y) / 2;
    }
}

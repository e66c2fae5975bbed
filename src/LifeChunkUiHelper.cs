/*
 * Switches one life piece between its full and empty sprite, using the first child tk2dSprite
 * found in Awake.
 */
using UnityEngine;

public class LifeChunkUiHelper : MonoBehaviour
{
    public tk2dSprite lifeRed;

    public void Awake()
    {
        lifeRed = GetComponentInChildren<tk2dSprite>();
    }

    public void LoseThisLife()
    {
        lifeRed.SetSprite("HpPieceEmpty");
    }

    public void GainThisLife()
    {
        lifeRed.SetSprite("HpPiece");
    }

}

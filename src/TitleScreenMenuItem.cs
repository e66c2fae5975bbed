/*
 * One menu entry: the command string sent on accept, and its recolorable label.
 */
using UnityEngine;

public class TitleScreenMenuItem : MonoBehaviour
{
    public string stateChanger;
    public tk2dTextMesh textMesh;
}

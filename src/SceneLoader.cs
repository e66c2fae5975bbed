/*
 * MonoBehaviour wrapper that loads a scene by name through SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SceneLoader : MonoBehaviour
{
    public SceneLoader()
    {
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}

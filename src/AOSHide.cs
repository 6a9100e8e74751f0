/*
 * Hides its own GameObject as soon as Start runs; Update is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AOSHide : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
    }
}

/*
 * Logs activeInHierarchy every frame from Start on, in a loop with no exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestCoroutine : MonoBehaviour 
{
    void Start()
    {
        StartCoroutine(StartTest());
    }

    /// <summary>
    /// Deactivating the object stops the coroutine, which ends the loop.
    /// </summary>
    private IEnumerator StartTest()
    {
        while (true)
        {
            Debug.Log(gameObject.activeInHierarchy);
            yield return null;
        }
    }
}

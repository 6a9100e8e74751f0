/*
 * Button handlers that start a daily game at one of four difficulties through GameManager, then
 * deactivate this object.
 */
using UnityEngine;

public class DailyGenerator : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

    public void GenerateEasyMode()
    {
        Singleton<GameManager>.Instance.GameStartDaily(DIFFICULTY.EASY);
        gameObject.SetActive(false);
    }

    public void GenerateNormalMode()
    {
        Singleton<GameManager>.Instance.GameStartDaily(DIFFICULTY.NORMAL);
        gameObject.SetActive(false);
    }

    public void GenerateHardMode()
    {
        Singleton<GameManager>.Instance.GameStartDaily(DIFFICULTY.HARD);
        gameObject.SetActive(false);
    }

    public void GenerateHellMode()
    {
        Singleton<GameManager>.Instance.GameStartDaily(DIFFICULTY.HELL);
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
	
	}
}

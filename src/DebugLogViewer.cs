/*
 * An on-screen log viewer. Every Unity log message is put at the front of a StringBuilder, newest
 * first, with warnings and errors framed by marker lines, and the text is cut to MaxLength
 * characters. The panel toggles after a gesture repeated ShowingToggleCount times, each repeat
 * within ShowingToogleTimeout seconds of the last. In the editor the gesture is pressing both
 * mouse buttons then releasing both; on devices it is a three-finger touch then lifting every
 * finger.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DebugLogViewer : MonoBehaviour
{
    public int MaxLength = 10000;
    public int ShowingToggleCount = 3;
    public float ShowingToogleTimeout = 1.0f;

    public Image BackgroundImage;
    public Text TextLabel; // 텍스트 컴포넌트
    
    public GameObject Panel;

    private StringBuilder _stringBuilder = new StringBuilder();

    private bool _isShowing;

    private int _showingToggleValue;
    private int _showingToggleState; // 0: not settled, 1: preparing, 2: ready
    private float _lastShowingToggleTime;

    protected void Awake()
    {
        TextLabel.text = string.Empty;
        // Reserving capacity up front avoids regrowing the buffer as it fills toward MaxLength.
        _stringBuilder.EnsureCapacity(MaxLength);
        Application.logMessageReceived += HandleLog;
    }

    private void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    // panel 이 활성화 될 때 현재 stringbuilder에 있는 문자열 출력
    private void OnEnable()
    {
        TextLabel.text = _stringBuilder.ToString();
    }

    // debug.log() 찍히면 실행됨.
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Warning)
        {
            var log = logString + "\n" + stackTrace;
            // Inserting at index 0 keeps the newest entry at the top of the text.
            _stringBuilder.Insert(0, "-------------------------\n" + log + "\n-------------------------\n\n");
        }
        else if (type == LogType.Error)
        {
            var log = logString + "\n" + stackTrace;
            _stringBuilder.Insert(0, "!-!-!-!-!-!-!-!-!-!-!-!-!\n" + log + "\n!-!-!-!-!-!-!-!-!-!-!-!-!\n\n");
        }
        else
        {
            var log = logString + "\n" + stackTrace;
            
            _stringBuilder.Insert(0, log + "\n\n");
        }

        // Trimming from index MaxLength keeps the newest text. For example, with MaxLength 10000
        // and Length 10300, the last 300 characters, the oldest, are removed.
        if (_stringBuilder.Length >= MaxLength)
        {
            _stringBuilder.Remove(MaxLength, _stringBuilder.Length - MaxLength);
        }

        // While inactive the label is not updated; OnEnable copies the whole buffer into it when
        // the object is shown again.
        if (gameObject.activeInHierarchy)
        {
            TextLabel.text = _stringBuilder.ToString();
        }
    }

    private void LogException(Exception exception, UnityEngine.Object context)
    {
        HandleLog(context.name + " ::: " + exception.Message, exception.StackTrace, LogType.Error);
    }

    private void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
    {
    }

    private void Update()
    {
        if (Application.isEditor)
        {
            // Both buttons held arms the gesture. Holding only one button does neither, so the
            // state stays as it is.
            if (Input.GetMouseButton(0) && Input.GetMouseButton(1))
            {
                PrepareShowingToggleCondition();
            }
            else if (!(Input.GetMouseButton(0) || Input.GetMouseButton(1)))
            {
                EndShowingToggleCondition();
            }
        }
        else
        {
            // Exactly three touches arms the gesture; one, two, four or more touches leave the
            // state unchanged.
            if (Input.touchCount == 3)
            {
                PrepareShowingToggleCondition();                
            }
            else if (Input.touchCount == 0)
            {
                EndShowingToggleCondition();
            }
        }

    }

    private void PrepareShowingToggleCondition()
    {
        _showingToggleState = 1;
    }

    private void EndShowingToggleCondition()
    {
        // A release counts only if the gesture was armed since the last release. Setting the state
        // to 2 afterwards stops idle frames, which also call this method, from counting again.
        if (_showingToggleState == 1)
        {
            // A gap longer than the timeout restarts the count. With count 3 and timeout 1,
            // releases at 0.0, 0.6 and 1.1 s toggle the panel; a second release at 1.5 s would
            // reset the count to 1.
            if (_lastShowingToggleTime + ShowingToogleTimeout < Time.time)
            {
                _showingToggleValue = 0;
            }
            _lastShowingToggleTime = Time.time;
            _showingToggleValue++;

            if (_showingToggleValue >= ShowingToggleCount)
            {
                ToggleShowing();
                _showingToggleValue = 0;
            }
        }

        _showingToggleState = 2;
    }

    private void ToggleShowing()
    {
        if (_isShowing)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    private void Show()
    {
        Panel.gameObject.SetActive(true);

        _isShowing = true;
    }

    private void Hide()
    {
        Panel.gameObject.SetActive(false);

        _isShowing = false;
    }
}

/*
 * Coroutine waits measured on two clocks: fixedTime, which follows Time.timeScale, and
 * unscaledTime, which ignores it.
 */
using UnityEngine;

public class WaitForFixedSeconds : CustomYieldInstruction
{
    float _endTime = 0f;

    public WaitForFixedSeconds(float seconds) 
    {
        // E.g. created at fixedTime 2.0 with 0.5, it waits until fixedTime reaches 2.5.
        _endTime = Time.fixedTime + seconds;
    }
    
    public override bool keepWaiting
    {
        get { return _endTime > Time.fixedTime; }
    }
}

public class WaitForUnscaledSeconds : CustomYieldInstruction
{
    float _endTime = 0f;

    public WaitForUnscaledSeconds(float seconds)
    {
        _endTime = Time.unscaledTime + seconds;
    }

    public override bool keepWaiting
    {
        get { return _endTime > Time.unscaledTime; }
    }
}

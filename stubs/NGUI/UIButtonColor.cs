// Stand-in for NGUI's UIButtonColor: a pressable element's visual state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	protected State mState = State.Normal;

	public State state { get { return mState; } set { mState = value; } }
}

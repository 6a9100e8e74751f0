// Stand-in for NGUI's UIButton: runs its onClick list when clicked while enabled.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; state = value ? State.Normal : State.Disabled; }
	}

	protected void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

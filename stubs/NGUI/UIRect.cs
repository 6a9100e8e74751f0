// Stand-in for NGUI's UIRect: the common base of widgets and panels, with the alpha that tweens fade.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

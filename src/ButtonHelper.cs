/*
 * Reports the press state of a UIButton as UnityEvents: onDown and onUp on press and release, and
 * onPressed every frame while held over the button. The pointer handlers set the flags that Update
 * reads. The events are skipped while the button is disabled, but the flags still change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonHelper :
	MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
	public bool Pressed = false;
    public UIButton Button;
	
	public UnityEvent onPressed;
	public UnityEvent onDown;
	public UnityEvent onUp;

	/// <summary>
	/// Stays true from press to release, even while the pointer is outside.
	/// </summary>
	private bool Down = false;

    public void Awake()
    {
        if (Button == null)
        {
            Button = GetComponent<UIButton>();
        }
    }

	public void OnPointerDown( PointerEventData eventData )
	{
        if (Button.isEnabled)
        { 
		    onDown.Invoke();
	    }
        Down = true;
        Pressed = true;
	}
    
	public void OnPointerEnter( PointerEventData eventData )
	{
		// Entering again while still held down sets Pressed; hovering alone does not.
		Pressed = Down;
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		Pressed = false;
	}

	public void OnPointerUp( PointerEventData eventData )
	{
        if (Button.isEnabled)
        { 
		    onUp.Invoke();
        }
        Down = false;
		Pressed = false;
	}
		
	public void Update()
	{
		// Fires once per frame, so a hold of 30 frames invokes it 30 times.
		if (Pressed && Button.isEnabled)
        { 
			onPressed.Invoke();
		}
	}
}

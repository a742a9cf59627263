using UnityEngine;
using System.Collections;
using System;

public class UIButtonClickable : MonoBehaviour
{
    /// <summary>
    /// Starts as a no-op lambda so onClick() can be invoked with no subscribers.
    /// </summary>
    public event Action onClick = () => { return; };
	protected Color m_EnabledColor = Color.white;
	protected Color m_DisabledColor = Color.grey;

    public UISprite sprite
    {
        // Returns the first UISlicedSprite found, including one on this object.
        get { return GetComponentInChildren<UISlicedSprite>(); }
    }

    public UILabel label
    {
        get { return GetComponentInChildren<UILabel>(); }
    }

    // Disable the (full screen?) button (can mean a lot)
    public virtual void SetClickable(bool clickable)
    {
        // Set Color
		foreach(UISprite sprite in GetComponentsInChildren<UISprite>())
		{	
			// Tints every child sprite, not only the one returned by the sprite property.
			sprite.color = clickable ? m_EnabledColor : m_DisabledColor;
		}
		
		// Enabled Button (Disabled it if there's no origin, this is the button)
        this.collider.enabled = clickable;
    }

    protected virtual void OnClick()
    {
        if (label)
        {
            Debug.Log("[CLICKED] " + label.text);
        }
        // The animation coroutine starts before subscribers are notified, and subscribers are not
        // made to wait for it.
        StartCoroutine(OnSelectSequence());
        onClick();
    }

    // Do animation, etc.
    private IEnumerator OnSelectSequence()
    {
        // Gives animation time to notice the change
        if (animation != null)
        {
            animation.Play();
            // Polls every 0.05 seconds until the animation ends.
            while (animation.isPlaying)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
    }

}

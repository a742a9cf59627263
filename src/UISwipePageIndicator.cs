/*
 * Moves a single active dot onto the page marker whose index matches the linked UISwipeActivator's
 * selection, following its selection changes and resyncing when shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UISwipePageIndicator : MonoBehaviour 
{
	public UISprite m_ActiveDot;
	public UISwipeActivator m_Slider;
	private IList<GameObject> m_InactiveDots;

	// Use this for initialization
	void Start () 
	{
		// Every UISprite under this object except the active dot is a page marker, ordered by name
		// like the activator's options so indexes line up.
		m_InactiveDots = GetComponentsInChildren<UISprite>()
						 .Where(sprite => sprite != m_ActiveDot)
						 .Select(sprite =>sprite.gameObject)
						 .OrderBy(go => go.name)
						 .ToList();
		m_Slider.onSelectionChange += OnSelectionChange;
	}

	void OnDestroy()
	{
		m_Slider.onSelectionChange -= OnSelectionChange;
	}

	void OnShow()
	{
		OnSelectionChange(m_Slider.selected);
	}

	private void OnSelectionChange(GameObject go)
	{
		// Move the dot to the inactive dot aligned with the current slide selection
		int dotIndex = m_Slider.selectionIndex;
		// With fewer markers than the selection index, an error is logged and the dot stays where
		// it is.
		if (m_InactiveDots.Count > dotIndex)
		{
			m_ActiveDot.transform.position = m_InactiveDots[dotIndex].transform.position;
		}
		else
		{
			Debug.LogError("There are more selectable items in " + m_Slider.gameObject.name + 
						   " than indicators in " + gameObject.name);
		}
	}
}

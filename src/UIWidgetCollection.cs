using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// Used to group widgets together

[ExecuteInEditMode ()]
public class UIWidgetCollection : MonoBehaviour {
	
	// A UIWidgetCollection is in charge of turning off any sibling collections on

	public bool m_HideSiblings = true;

	// serialized so that in the editor it stays selected
	[SerializeField]
	private bool m_Show = true;
	// properties lose their values when showing the UI again, but serialized values are held
	// so the state of the child UIs is still held onto (ie. the state of the 3D button being visisble or not)

	private bool m_IsShowing = true;


	/// <summary>
	/// Setting to the current value does nothing, so OnShow/OnHide messages fire only on a real
	/// change.
	/// </summary>
	public bool show {
		get { return m_Show; } 
		set {
			if (m_Show != value) {
				SetShow (value);
			}
		}
	}

	public bool isShowing {
		get { return m_IsShowing; }
	}
	
	public virtual void Start () {
		// Applies the serialized state at startup so widgets, colliders and children match m_Show
		// before the first frame.
		SetShow (m_Show);
	}

	public void HideUI() {
		if(enabled && m_Show) {
			this.SetShow(false);
		}
	}
	
	public virtual void ShowUI() {
		if(!m_Show) {
			this.SetShow(true);
			// Reset runs only on a real hide-to-show change, after the widgets are already
			// enabled.
			Reset();
		}
	}
	
	// this means we can have boolean show/hide buttons stay pressed
	protected void HideSiblings(Transform node) {	
		// Expects a parent; a root node has none and would fail here.
		Transform parent = node.parent;
		
		for(int i=0; i<parent.childCount; i++) {
			// check that it has a collection, is not 'this' and is 'isShowing'.
			// collection.show is not enough because it may be the parent container (which is intended to be 'permanent')
			UIWidgetCollection collection = parent.GetChild(i).GetComponent<UIWidgetCollection>();
			// Checks isShowing, not show: a sibling can keep m_Show true while hidden because its
			// parent collection is hidden.
			if(collection != null && collection.transform != node && collection.isShowing) {
				collection.SetShow(false);
			}
		}
	}

	protected UIWidgetCollection ParentCollection() {
		Transform parent = this.transform.parent;
		
		while(parent != null) {
			UIWidgetCollection parentCollection = parent.GetComponent<UIWidgetCollection>();
			
			if(parentCollection != null) 
			 	return parentCollection;
			
			parent = parent.parent;
		}
		return null;
	}
	
	/// <summary>
	/// m_Show is stored even when the parent is hidden, so the collection reappears when the parent
	/// is shown again.
	/// </summary>
	protected void SetShow (bool visible) {
		m_Show = visible;

		// checking the collection hierarchy
		// to make sure that we want to even turn on/off the lower levels
		bool hierarchyShow = true;
		// checking if it's being turned on
		if (m_Show) {
			// if so, we must have a parent that is showing
			UIWidgetCollection parent = ParentCollection();
			// if we find a parent, then check if it's showing
			if(parent != null) {
				// A hidden parent blocks showing, but m_Show stays true for the parent's later
				// propagation.
				hierarchyShow = parent.isShowing;
			}
			// or if we don't find a parent collection, then pass
		} else {
			// hide everything if it's not visible
			hierarchyShow = true;
		}
		
		// if either we are hiding everything, or we found our parent, and parent is showing
		if(hierarchyShow) {
		
			// hide all other groups (unique within parent collection)
			if(visible && m_HideSiblings) {
				// Siblings are hidden before this collection renders, so only one group under the
				// same parent is showing at a time.
				HideSiblings(this.transform);
			}

			// show all children that don't have a parent
			this.SetUIRender(this, visible);
			
			// children settle what showing turned on (radio checkmarks, unavailable actions)
			if(visible) {
				Refresh();
			}
		}
		
	}

	// function for turning off children and their children
	protected void PropogateUIRender(Transform node, bool visible) {
		UIWidgetCollection childCollection = node.GetComponent<UIWidgetCollection>();
		
		// if it's a collection, it has its own function of rendering child elements
        if(childCollection != null) { // only change data for display
            // visibility has to reflect itself
            // hide (turn off) only parent objects'
            // show (turn on) only child objects'
            if(visible && childCollection.m_Show && !childCollection.isShowing) { // it's been toggled to show
                // A nested collection is re-shown only if its own m_Show is true and it is not
                // already showing, which keeps its toggle state.
                SetUIRender(childCollection, visible);
            } else if(!visible && childCollection.isShowing) { // it's been toggled to hide
                // Hiding passes through every nested collection that is showing, whatever its own
                // m_Show.
                SetUIRender(childCollection, visible);
            }
        } else {
			// just your average gameObject that might have a widget on it
			SetUIRender(node, visible);
		}
	}
	
	protected void SetUIRender(UIWidgetCollection collection, bool visible)
	{
		collection.m_IsShowing = visible;
		SetUIRender(collection.transform, visible);
	}
	
	// can't just hide by enabled = false on the collection since GetComponents returns inactive components
	protected void SetUIRender(Transform node, bool visible)
	{
		// enable the button
		IList<UIWidget> widgets = node.GetComponents<UIWidget>();
		foreach(UIWidget widget in widgets) {
			widget.enabled = visible;
		}
		
		// turn off all colliders, to be safe the collider might turn off... doubt it though
        IList<Collider> colliders = node.GetComponents<Collider>();
        foreach(Collider collider in colliders) {
            collider.enabled = visible;
        }

        // Messages and UIComponent calls run only in play mode, because the class also runs in the
        // editor.
        if(Application.isPlaying) {
            IList<UIComponent> uiComponents = node.GetComponents<UIComponent>();
            foreach(UIComponent uiComp in uiComponents) {
                uiComp.SetUIRender(visible, this);
            }
            if(visible) {
                node.gameObject.SendMessage("OnShow", null, SendMessageOptions.DontRequireReceiver);
            } else {
                node.gameObject.SendMessage("OnHide", null, SendMessageOptions.DontRequireReceiver);
            }
        }

		// propogate this down the children
		for(int i = 0; i < node.childCount; i++) {
			Transform child = node.GetChild(i);
			// Recursion stops at nested collections that need no change, so their subtrees are
			// left as they are.
			PropogateUIRender(child, visible);
		}		
	}
	
	protected virtual void Reset() {
	}

	private void Refresh() {
		base.BroadcastMessage("RefreshUI", SendMessageOptions.DontRequireReceiver);
	}

	private static UIWidgetCollection GetParentCollection(Component component) {
		GameObject topParent = component.gameObject;
		// Climbs until it finds a collection or reaches the root; the component's own object is
		// checked first.
		while (topParent.transform.parent != null && topParent.GetComponent<UIWidgetCollection>() == null) {
			topParent = topParent.transform.parent.gameObject;
		}
		return topParent.GetComponent<UIWidgetCollection>();
	}

	public static bool IsVisible(Component component) {
		UIWidgetCollection collection = GetParentCollection(component);
		if(collection) {
			return collection.isShowing;
		} else {
			// A component outside any collection counts as visible.
			Debug.LogWarning(String.Format("GameObject {0} is not a child of a UIWidgetCollection.", component.gameObject.name)); 
			// just return true
			return true;
		}
	}
}

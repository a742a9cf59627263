/*
 * Turns drags on this object into a swipe between its direct children along one axis. OnPress
 * marks a drag, OnDrag moves every child along that axis and adds to the offset, and once the
 * press ends Update steps the selection to a neighbouring child if the offset exceeds
 * m_Sensitivity, then springs the children so the selected one returns toward the centre. Clicks
 * are passed on to the enabled child colliders under the touch, and onSelectionChange subscribers
 * hear of each new selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UISwipeActivator : MonoBehaviour
{
    public enum Direction
    {
        X,
        Y
    }

    public Direction m_Direction;
    public float m_Springyness = 5.0f;
    public float m_Mass = 0.005f;
    public float m_Friction = 0.2f;
    /// <summary>
    /// Length the axis-only drag offset must exceed before a release moves the selection.
    /// </summary>
    public float m_Sensitivity = 20.0f;
    public event Action<GameObject> onSelectionChange = (GameObject a) => { return; };

    protected bool m_IsDraged;
    protected Transform m_Selected;
    protected IList<GameObject> m_Options;
    protected Vector2 m_DragOffset;

    public GameObject selected
    {
        get { return m_Selected.gameObject; }
        set
        {
            // Objects that are not among the options are ignored and raise no event.
            if (m_Options.Contains(value))
            {
                m_Selected = value.transform;
                this.onSelectionChange(value);
            }
        }
    }

    public int selectionIndex
    {
        get { return m_Options.IndexOf(selected); }
        set
        {
            // Indexes past the end are ignored.
            if (value < options.Count)
            {
                selected = options[value];
            }
        }
    }

    public IList<GameObject> options
    {
        get { return m_Options; }
    }

    void Awake()
    {
        // Gives options an empty list to work on before Start builds the real one.
        m_Options = new List<GameObject>();
    }

    // Use this for initialization
    void Start()
    {
        m_IsDraged = false;
        // Options are the active direct children only; the parent test drops this object itself.
        // Ordering by name, not hierarchy order, sets the swipe order.
        m_Options = GetComponentsInChildren<Transform>()
                         .Where(tr => tr.parent == this.transform)
                         .Select(child => child.gameObject)
                         .OrderBy(go => go.name)
                         .ToList();
        // The starting selection is the child nearest the centre on the swipe axis.
        m_Selected = GetSelected(this.transform);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Tested only while not pressed, so the step happens on the first frame after release,
        // before the offset is cleared below.
        if (!m_IsDraged && m_DragOffset.magnitude > m_Sensitivity)
        {
            Transform selection = null;
            if (selectionIndex + 1 < m_Options.Count)
            {
                // Example: on the X axis with sensitivity 20, a 30-unit drag left leaves an offset
                // of -30, which selects the next option; a drag right selects the previous one.
                if ((m_DragOffset.x < 0) || (m_DragOffset.y < 0))
                {
                    selection = m_Options[selectionIndex + 1].transform;
                }
            }
            if (selectionIndex > 0)
            {
                if ((m_DragOffset.x > 0) || (m_DragOffset.y > 0))
                {
                    selection = m_Options[selectionIndex - 1].transform;
                }
            }

            // At either end of the list no neighbour is picked and the selection stays.
            if (selection != null)
            {
                m_Selected = selection;
                this.onSelectionChange(selection.gameObject);
                m_DragOffset = Vector2.zero;
                if (audio)
                {
                    audio.Play();
                }
            }
        }
        // Every frame without a press the children ease back and the offset is cleared, so drags
        // under the sensitivity do not carry over into the next press.
        if (!m_IsDraged)
        {
            DoSpringEffect(m_Selected);
            m_DragOffset = Vector2.zero;
        }
    }

    protected void OnClick()
    {
        RaycastHit hit;
        IEnumerable<Collider> colliders = GetComponentsInChildren<Collider>();

        // Drops this object's own collider, so the click is not sent back to itself, and any
        // disabled colliders.
        colliders = colliders.Where(col => col != this.collider); // To Self, no.
        colliders = colliders.Where(col => col.enabled == true);

        // Get the ray for this mouse location, so there's no precaution relative to the camera frustum
        Ray ray = UICamera.mainCamera.ScreenPointToRay(UICamera.lastTouchPosition);

        // The subset of all of this object's colliders that terminate the ray
        colliders = colliders.Where(col => col.Raycast(ray, out hit, Mathf.Infinity));

        // Send Click to that subset
        foreach (Collider col in colliders)
        {
            // Every child collider the touch ray hits gets OnClick, so overlapping children can
            // all receive it; the filters above run lazily here.
            col.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        // Only the component on the chosen axis is added, so movement across the axis never counts
        // toward the sensitivity.
        m_DragOffset += (Vector2)Clamp(delta, m_Direction);
        ShiftChildren(delta); // Clamp should prevent moving too-far
    }

    protected void OnPress(bool isDown)
    {
        // While true, Update neither steps the selection nor applies the spring.
        m_IsDraged = isDown;
    }

    // Shifts all the children back toward a better position
    protected virtual void DoSpringEffect(Transform selection)
    {
        // Within half a unit of the centre on both axes the spring stops, ending the motion
        // instead of creeping forever.
        if ((Mathf.Abs(selection.localPosition.x) > 0.5f) ||
            (Mathf.Abs(selection.localPosition.y) > 0.5f))
        {
            Vector2 delta = Vector2.zero;
            delta.x = m_Springyness * selection.localPosition.x;
            delta.y = m_Springyness * selection.localPosition.y;
            // The move is proportional to the distance, so it slows near the centre. Example: x of
            // 10, springyness 5, a 0.02 s frame: children shift by -1 on x.
            Vector2 drag = -Time.deltaTime * delta;
            ShiftChildren(drag);
        }
    }

    protected virtual Vector3 Clamp(Vector2 delta, Direction dir)
    {
        Vector3 clamped = Vector3.zero;
        // Keeps only the component on the given axis; z stays zero, so shifts never change depth.
        clamped.x = (dir == Direction.X) ? delta.x : 0;
        clamped.y = (dir == Direction.Y) ? delta.y : 0;

        return clamped;
    }

    protected virtual void ShiftChildren(Vector2 delta)
    {
        // Iterating the transform visits direct children only, inactive ones included.
        foreach (Transform child in transform)
        {
            child.localPosition += Clamp(delta, m_Direction);
        }
    }

    protected virtual Transform GetSelected(Transform parent)
    {
        IEnumerable<Transform> children = options.Select(go => go.transform);
        // With no options there is no selection.
        if (children.Count() == 0)
        {
            return null;
        }

        if (m_Direction == Direction.X)
        {
            // The child closest to the origin on the swipe axis wins; since OrderBy is stable,
            // ties go to the first by name.
            return children.OrderBy(child => Mathf.Abs(child.localPosition.x)).First();
        }
        else
        {
            return children.OrderBy(child => Mathf.Abs(child.localPosition.y)).First();
        }
    }

    protected Vector3 ToCollidersPlane(Vector3 hitPoint, Collider collider)
    {
        // Keeps the hit's x and y and takes z from the collider's world position.
        return new Vector3(hitPoint.x, hitPoint.y, collider.transform.position.z);
    }
}

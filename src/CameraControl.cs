/*
 * Pans and zooms an orthographic camera from mouse drags, one-finger drags, two-finger pinches and
 * scroll events, easing it toward a target position and zoom. Update reads input only while
 * UICamera has reported a press or drag on this object. That input moves m_TargetPosition and sets
 * m_Velocity, and once input stops the velocity keeps carrying the target along while it decays.
 * LateUpdate then clamps the target to getBoundsFunc's bounds and moves the camera and its
 * orthographicSize halfway toward their targets each frame, sending OnDrag and OnZoom to
 * m_NotifyObject as they change.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
  public Camera m_Camera;
  /// <summary>
  /// m_ZoomMin and m_ZoomMax bound the zoom multiplier applied to the camera's starting
  /// orthographicSize, so a larger zoom shows more of the world.
  /// </summary>
  public float m_ZoomMax = 2.0f;
  public float m_ZoomMin = 0.5f;
  /// <summary>
  /// Fraction of the current target zoom added per unit of scroll, so each scroll step is
  /// proportional to the present zoom.
  /// </summary>
  public float m_ZoomSpeed = 0.5f;

  public GameObject m_NotifyObject;

  Vector3 m_LastInputPosition;
  Vector3 m_TargetPosition;
  /// <summary>
  /// World units per second taken from the last drag step, used to keep the target moving after
  /// release.
  /// </summary>
  Vector3 m_Velocity;

  float m_OriginalSize;
  float m_Zoom;
  float m_TargetZoom;
  /// <summary>
  /// Summed distance between consecutive active touches on the previous pinch frame, the baseline
  /// CheckPinchZoom compares against.
  /// </summary>
  float m_FingerDistance;

  /// <summary>
  /// Set by OnPress and OnDrag; while false, Update ignores mouse and touch input entirely.
  /// </summary>
  bool m_HasFocus;

	// Use this for initialization
	void Start ()
 	{
    // Zoom values are ratios of this starting size, so it must be captured before any zooming.
    m_OriginalSize = m_Camera.orthographicSize;
    m_Zoom = 1.0f;
    m_TargetZoom = 1.0f;
    m_HasFocus = false;
    // Registering as the generic handler is what routes OnPress, OnDrag and OnScroll here;
    // OnDestroy clears it again.
    UICamera.genericEventHandler = gameObject;
	}

  void OnDestroy()
  {
    UICamera.genericEventHandler = null;
  }
  
  /// <summary>
  /// Optional; while null the target position is never clamped.
  /// </summary>
  public System.Func<Bounds> getBoundsFunc { get; set; }
	
	// Update is called once per frame
	void Update ()
	{
    bool hasInput = false;
    if (m_HasFocus)
    {
      // The mouse drags only when no finger is down.
      hasInput = ProcessTouch() || ProcessMouse();
    }
    // Coasting runs only on frames without input, so a held finger or button keeps the camera
    // exactly under it.
    if (!hasInput && m_Velocity.sqrMagnitude > float.Epsilon)
    {
      m_TargetPosition += m_Velocity * Time.deltaTime;
      // The velocity keeps about 92% of its value per frame at 60 fps (1 - 5/60).
      m_Velocity = Vector3.Lerp(m_Velocity, Vector3.zero, 5.0f * Time.deltaTime);
    }
	}

  void OnPress()
  {
    // A press landing on any other object clears focus, so drags that start on UI elements do not
    // pan the camera.
    m_HasFocus = (UICamera.currentTouch.pressed == gameObject);
    if (m_HasFocus)
    {
      m_LastInputPosition = UICamera.currentTouch.pos;
      m_TargetPosition = m_Camera.transform.position;
    }
  }

  void OnDrag(Vector2 delta)
  {
    m_HasFocus = (UICamera.currentTouch.dragged == gameObject);
  }

  void OnScroll(float scroll)
  {
    // The sign is flipped so a positive scroll lowers the target zoom, which zooms in.
    Scroll(-scroll);
  }

	bool ProcessMouse ()
	{
    if (Input.GetButtonDown("Fire1"))
    {
      m_LastInputPosition = Input.mousePosition;
      m_TargetPosition = m_Camera.transform.position;
      m_Velocity = Vector3.zero;
    }

    if (Input.GetButton("Fire1"))
    {
      Vector3 delta = m_LastInputPosition - Input.mousePosition;
      m_LastInputPosition = Input.mousePosition;
      Drag(delta);
    }
    // Returning true while the button is held stops Update from applying the coasting velocity.
    return Input.GetButton("Fire1");
	}

  bool ProcessTouch()
  {
    if (Input.touchCount == 1)
    {
      Touch t = Input.GetTouch(0);
      Vector3 touchPos = t.position;
      
      if (t.phase == TouchPhase.Began)
      {
        m_LastInputPosition = touchPos;
        m_TargetPosition = m_Camera.transform.position;
        m_Velocity = Vector3.zero;
      }
      else if (t.phase == TouchPhase.Moved)
      {
        // Last minus current, so moving the finger right moves the target left and the content
        // follows the finger.
        Vector3 delta = m_LastInputPosition - touchPos;
        m_LastInputPosition = touchPos;
        Drag(delta);
      }
      else if (t.phase == TouchPhase.Stationary)
      {
        // A finger held still clears the velocity, so lifting it after a pause does not fling the
        // camera.
        m_Velocity = Vector3.zero;
      }
    }
    CheckPinchZoom();
    // Any finger down counts as input, which also keeps the mouse path from running this frame.
    return (Input.touchCount > 0);
  }

	void LateUpdate()
  {
    ClampTargetPosition();
    
    Vector3 cameraPos = m_Camera.transform.position;
    // Each frame the camera covers half the remaining gap, so a 10-unit gap becomes 5, then 2.5.
    if (Vector3.Distance(cameraPos, m_TargetPosition) > float.Epsilon)
    {
      //set the camera position between the 2
      m_Camera.transform.position = Vector3.Lerp(cameraPos, m_TargetPosition, 0.5f);
      if (m_NotifyObject != null)
      {
        m_NotifyObject.SendMessage("OnDrag");
      }
    }
    if (!Mathf.Approximately(m_Zoom, m_TargetZoom))
    {
      m_Zoom = Mathf.Lerp(m_Zoom, m_TargetZoom, 0.5f);
      // With a starting size of 5 and a zoom of 2 the camera shows an orthographicSize of 10.
      m_Camera.orthographicSize = m_OriginalSize * m_Zoom;
      if (m_NotifyObject != null)
      {
        m_NotifyObject.SendMessage("OnZoom", m_Zoom);
      }
    }
  }

  void ClampTargetPosition()
  {
    if (getBoundsFunc != null)
    {
      Bounds bounds = getBoundsFunc();
      // An axis whose bounds are empty or narrower than the view is left free.
      if (bounds.min.x <= bounds.max.x)
        m_TargetPosition.x = Mathf.Clamp(m_TargetPosition.x, bounds.min.x, bounds.max.x);
      if (bounds.min.y <= bounds.max.y)
        m_TargetPosition.y = Mathf.Clamp(m_TargetPosition.y, bounds.min.y, bounds.max.y);
    }
  }

  void Drag(Vector3 delta)
  {
    // Portrait screens are treated as aspect 1.
    float aspect = (float)Screen.width / (float)Screen.height;
    if (aspect < 1.0f)
    {
      aspect = 1.0f;
    }
    
    // In either orientation the scale works out to 2 * orthographicSize / Screen.height, the world
    // units per pixel of the view, so the content stays under the pointer; on a 1920x1080 screen
    // at size 5, a 100-pixel drag moves the target about 0.93 units.
    float worldPerPixel = 2.0f / Mathf.Max(Screen.width, Screen.height);
    //convert to world distance
    Vector3 worldSpaceDelta = delta * m_Camera.orthographicSize * worldPerPixel * aspect;
    
    //add the offset to the target position
    m_TargetPosition += worldSpaceDelta;
    //set the velocity to match this drag
    m_Velocity = worldSpaceDelta / Time.deltaTime;
  }

  void Scroll(float delta)
  {
    // Multiplicative: a target of 1 with speed 0.5 and delta 0.2 becomes 1.1, then is clamped to
    // [m_ZoomMin, m_ZoomMax].
    m_TargetZoom += m_TargetZoom * m_ZoomSpeed * delta;
    m_TargetZoom = Mathf.Clamp(m_TargetZoom, m_ZoomMin, m_ZoomMax);
  }

  /// <summary>
  /// Treats the summed gaps between consecutive active touches as the finger spread, which for two
  /// fingers is simply the distance between them.
  /// </summary>
  void CheckPinchZoom()
  {
    int count = 0;
    int began = 0;
    float distance = 0.0f;
    Vector2 lastPoint = Vector2.zero;
    foreach (Touch t in Input.touches)
    {
      if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
      {
        if (count > 0)
        {
          distance += Vector2.Distance(t.position, lastPoint);
        }
        lastPoint = t.position;
        ++count;
      }
      if (t.phase == TouchPhase.Began)
      {
        ++began;
      }
    }
    if (count > 1)
    {
      // On a frame where a finger has just landed, the spread jumps; only the baseline is stored
      // so that jump is not read as a pinch.
      if (began == 0)
      {
        // Spreading the fingers makes the amount negative and zooms in; 2 pixels wider in one 60
        // fps frame gives -0.1875, taking a target of 1 to about 0.906 at speed 0.5.
        float amount = (m_FingerDistance - distance) / 640.0f / Time.deltaTime;
        Scroll(amount);
      }
      m_FingerDistance = distance;
    }
    else if (count == 1)
    {
      // The finger left down after a pinch drags on from where it is now.
      m_LastInputPosition = lastPoint;
    }
  }

  /// <summary>
  /// Clearing the velocity stops coasting from carrying past the requested point; without snap the
  /// camera eases there in LateUpdate, and the target is still clamped to the bounds.
  /// </summary>
  public void ScrollTo(Vector3 worldPosition, bool snap = false)
  {
    m_TargetPosition = worldPosition;
    m_Velocity = Vector3.zero;
    if (snap)
    {
      m_Camera.transform.position = m_TargetPosition;
    }
  }
}

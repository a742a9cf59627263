// Stand-in for NGUI's widgets, panel, camera and scale tween: plain state, no drawing; the host sends NGUI's events.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UILabel : UIWidget
{
    public string text;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject pressed;
        public GameObject dragged;
    }

    public static GameObject genericEventHandler;
    public static MouseOrTouch currentTouch;
    public static Camera mainCamera;
    public static Vector2 lastTouchPosition;
}

// Scales its object to the target over the duration, frame by frame.
public class TweenScale : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration;
    float m_Factor;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.m_Factor = 0;
        tween.enabled = true;
        return tween;
    }

    /// <summary>
    /// Unlike NGUI's tweeners, this stub has no easing method, looping style or finish
    /// notification: it plays once, linearly, and then disables itself.
    /// </summary>
    void Update()
    {
        m_Factor = duration > 0 ? Mathf.Clamp01(m_Factor + Time.deltaTime / duration) : 1;
        transform.localScale = Vector3.Lerp(from, to, m_Factor);
        if (m_Factor >= 1) enabled = false;
    }
}

/*
 * On click, opens m_URL, skipping the base logging, animation and onClick event.
 */
using UnityEngine;

public class UIButtonURL : UIButtonClickable
{
    public string m_URL;

    protected override void OnClick()
    {
        Application.OpenURL(m_URL);
    }
}

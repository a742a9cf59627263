using UnityEngine;

public class UIGridCollection : UIWidgetCollection
{
    public GameObject m_TemplateButton;
    
    public int numberOfButtons
    {
        get { return m_NumberOfButtons; }
        // Values of zero or less are stored as 1.
        set { m_NumberOfButtons = value > 0 ? value : 1; }
    }
    public int buttonsPerRow
    {
        get { return m_ButtonsPerRow; }
        // Values of zero or less are stored as 1.
        set { m_ButtonsPerRow = value > 0 ? value : 1; }
    }
    public float m_ButtonAreaWidth = 0;
    public float m_ButtonAreaHeight = 0;
    public bool m_Update;
    /// <summary>
    /// Layout updates require both the flag and a template button.
    /// </summary>
    public bool canUpdate { get { return m_Update && m_TemplateButton != null; } }
    
    private int m_NumberOfButtons;
    private int m_ButtonsPerRow;
}

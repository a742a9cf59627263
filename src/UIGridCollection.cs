/*
 * Builds a grid of buttons cloned from a template inside a fixed area. Reset destroys earlier
 * buttons and sets the grid size, then each AddNextButton places the next clone in row-major order
 * and fills in its label and action. AddNextRewardIcon attaches an icon to the most recently added
 * button. Nothing is built unless m_Update is set and a template exists.
 */
using UnityEngine;

public class UIGridCollection : UIWidgetCollection
{
    public GameObject m_TemplateButton;
    
    public int numberOfButtons
    {
        get { return m_NumberOfButtons; }
        // Values below 1 become 1, so the divisions in AddNextButton never divide by zero.
        set { m_NumberOfButtons = value > 0 ? value : 1; }
    }
    public int buttonsPerRow
    {
        get { return m_ButtonsPerRow; }
        set { m_ButtonsPerRow = value > 0 ? value : 1; }
    }
    public float m_ButtonAreaWidth = 0;
    public float m_ButtonAreaHeight = 0;
    public bool m_Update;
    public bool canUpdate { get { return m_Update && m_TemplateButton != null; } }
    
    private int m_NumberOfButtons;
    private int m_ButtonsPerRow;

    public GameObject m_TemplateRewardIcon;

    private System.Collections.Generic.List<GameObject> m_AddedButtons = new System.Collections.Generic.List<GameObject>();
    private float m_WidthScale = 1;

    /// <summary>
    /// Removes the buttons made before and lays out a grid of rows by columns.
    /// </summary>
    public void Reset(int rows, int columns, float widthScale)
    {
        foreach (GameObject button in m_AddedButtons)
        {
            Destroy(button);
        }
        // Emptying the list restarts the layout index at 0 for the next AddNextButton.
        m_AddedButtons.Clear();
        buttonsPerRow = columns;
        // Example: rows 2 and columns 3 give 6 buttons.
        numberOfButtons = rows * columns;
        m_WidthScale = widthScale;
    }

    public void AddNextButton(string text, ButtonAction.Action action, bool unlocked)
    {
        if (!canUpdate)
        {
            return;
        }
        int index = m_AddedButtons.Count;
        // Row count is recovered from the totals, e.g. 6 buttons at 3 per row gives 2; Mathf.Max
        // keeps at least one row.
        int rows = Mathf.Max(1, numberOfButtons / buttonsPerRow);
        float cellWidth = m_ButtonAreaWidth / buttonsPerRow;
        float cellHeight = m_ButtonAreaHeight / rows;

        GameObject button = (GameObject)Instantiate(m_TemplateButton);
        button.transform.parent = transform;
        // Cells are centred in the area around its middle, columns going right and rows going
        // down. Example: width 300, height 200, 3 per row, 2 rows, index 4 is column 1, row 1: x =
        // -150 + 100 * 1.5 = 0, y = 100 - 100 * 1.5 = -50. Buttons past numberOfButtons continue
        // in rows below the area.
        button.transform.localPosition = new Vector3(
            -0.5f * m_ButtonAreaWidth + cellWidth * (index % buttonsPerRow + 0.5f),
            0.5f * m_ButtonAreaHeight - cellHeight * (index / buttonsPerRow + 0.5f), 0);
        Vector3 scale = m_TemplateButton.transform.localScale;
        // Only x is scaled, starting from the template's scale, so widthScale widens buttons
        // without changing their height.
        scale.x *= m_WidthScale;
        button.transform.localScale = scale;
        m_AddedButtons.Add(button);

        UILabel label = button.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = text;
        }
        ButtonAction buttonAction = button.GetComponent<ButtonAction>();
        if (buttonAction != null)
        {
            buttonAction.action = action;
            buttonAction.SetClickable(unlocked);
        }
    }

    public void AddNextRewardIcon()
    {
        if (m_TemplateRewardIcon == null || m_AddedButtons.Count == 0)
        {
            return;
        }
        GameObject icon = (GameObject)Instantiate(m_TemplateRewardIcon);
        // Parented to the last added button and given the template's local offset, so it sits at
        // the same spot on that button.
        icon.transform.parent = m_AddedButtons[m_AddedButtons.Count - 1].transform;
        icon.transform.localPosition = m_TemplateRewardIcon.transform.localPosition;
    }

    public void AddUnlockButton(string text, ButtonAction.Action action)
    {
        // Same as AddNextButton with the button made clickable.
        AddNextButton(text, action, true);
    }
}

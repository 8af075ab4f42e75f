/*
 * Row in the lower-extremities test list: SetNameAndIndex puts a test name on the row, remembers
 * its index and sizes a spacer in the root title Text to match how many lines the name wraps to. A
 * click sends that index to the LowerExtremetiesPopupContentManager found in Start, which opens
 * the detail pane. Start also sets the button's highlighted color to its normal color, so the
 * button shows no hover tint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LowerExtremetiesPopupListItem : MonoBehaviour
{
    [SerializeField]
    private Text m_titleText = null;
    [SerializeField]
    private Text m_titleRootText = null;

    private Canvas m_rootCanvas;
    private LowerExtremetiesPopupContentManager m_popupContentManager;
    private Button m_backgroundButton;
    private ColorBlock m_normalColorBlock;
    private int m_index;

    public void SetNameAndIndex(string name, int index)
    {
        // SetNameAndIndex can run in the same frame the row is activated, before Start has set the
        // canvas, so the canvas is looked up here on demand.
        if (m_rootCanvas == null)
        {
            m_rootCanvas = gameObject.GetComponentInParent<Canvas>();
        }
            
        m_titleText.text = name;
        m_index = index;
            
        // Forces a canvas update so that the title's text generator holds the new name before its
        // characters are measured.
        Canvas.ForceUpdateCanvases();
        AssignSpacersToParentText(m_titleRootText, m_titleText);
    }

    public void ButtonClicked()
    {
        // Relies on the manager reference found in Start.
        m_popupContentManager.ShowDetail(m_index);
    }
        
    private void Start()
    {
        m_backgroundButton = gameObject.GetComponent<Button>();
        m_rootCanvas = gameObject.GetComponentInParent<Canvas>();
        m_popupContentManager = FindObjectOfType<LowerExtremetiesPopupContentManager>();

        m_normalColorBlock = m_backgroundButton.colors;
        m_normalColorBlock.highlightedColor = m_normalColorBlock.normalColor;
        m_backgroundButton.colors = m_normalColorBlock;
    }
        
    private void AssignSpacersToParentText(Text parent, Text child)
    {
        // Scan through every word for its width.
        List<float> words = new List<float>();
        float current = 0;
        for (int i = 0; i < child.text.Length; i++)
        {
            // We need to divide the width by the scale factor of the canvas, because it will be amplified by it.
            current += child.cachedTextGenerator.characters[i].charWidth / m_rootCanvas.scaleFactor;
            if (child.text[i] == ' ')
            {
                words.Add(current);
                current = 0;
            }
            else if (child.text[i] == '\n')
            {
                words.Add(current);

                // -1 works like a new line character.
                words.Add(-1);
                current = 0;
            }
        }
        words.Add(current);

        // Calculate number of lines.
        int numLines = 0;
        float currentTotal = 0;
        
        RectTransform parentRect = parent.GetComponent<RectTransform>();
        // The extra 20 units shrink the usable width, so names wrap a little sooner than the full
        // parent width would allow.
        float maxWidth = (parentRect.rect.width) / child.GetComponent<RectTransform>().localScale.x - 20;

        for (int i = 0; i < words.Count; i++)
        {
            // Example with maxWidth 100 and word widths 70, 40: the second word would make 110, so
            // one break is counted and the root text becomes "_\n_".
            if (words[i] == - 1 || currentTotal + words[i] > maxWidth)
            {
                numLines += 1;
                currentTotal = 0;
            }
            currentTotal += words[i];
        }

        string saveString = "_";
        for (int i = 0; i < numLines; i++)
        {
            saveString += "\n_";
        }

        parent.text = saveString;
    }
}

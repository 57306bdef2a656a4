using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes its UI element to the preferred size of its Text.
/// </summary>
public class ResizeUIElementToPreferredTextSize : MonoBehaviour
{
    public Text text;
    public RectTransform element;

    public void Fit()
    {
        element.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
    }
}

/*
 * One palette swatch: SetUp paints the Image with the swatch color and shows a one-based number,
 * SetSelected and SetCompleted toggle the indicator and the check mark, and a click reports the
 * zero-based number through OnColorClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ColorPallete : MonoBehaviour
{
    [SerializeField]
    private Text colorNumberText;

    [SerializeField]
    private GameObject completeCheckMark;

    [SerializeField]
    private GameObject selectedIndicator;

    public System.Action<int> OnColorClicked { get; set; }

    public bool IsSelected { get; private set; }
    public bool IsCompleted { get; private set; }

    private int colorNumber;

    public void SetUp(Color color, int colorNumber)
    {
        GetComponent<Image>().color = color;
        this.colorNumber = colorNumber;

        // Very light colors get gray text so the number does not vanish on them; the channel sum
        // can reach 3, so (0.9, 0.9, 0.9) sums to 2.7 and gets gray, while (1, 1, 0) sums to 2 and
        // gets white.
        if (color.r + color.g + color.b > 2.5f)
        {
            colorNumberText.color = Color.gray;
        }
        else
        {
            colorNumberText.color = Color.white;
        }

        // Only the label is one-based; colorNumber stays zero-based, so swatch 0 shows "1" but
        // OnClick still reports 0.
        colorNumberText.text = (colorNumber + 1).ToString();
    }

    public void SetSelected(bool value)
    {
        selectedIndicator.SetActive(value);
        IsSelected = value;
    }

    public void SetCompleted(bool value)
    {
        completeCheckMark.SetActive(value);
        // The number and the check mark are shown in turn, so a completed swatch shows only the
        // mark.
        colorNumberText.gameObject.SetActive(!value);

        IsCompleted = value;
    }

    public void OnClick()
    {
        OnColorClicked?.Invoke(colorNumber);
    }
}

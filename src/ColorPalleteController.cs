/*
 * Builds the paged color palette for a picture, with pages of up to twelve swatches in a 6 by 2
 * layout. SetUp creates a holder object for each page, fills the holders with ColorPallete items,
 * syncs completion from PictureInformation and wires swipes to page changes. A swatch click or
 * UnCompletedColorSelected goes through OnItemClicked, which marks the selection, records
 * SelectedNumber, raises OnColorSelected and moves to that swatch's page. OnPageChanged is shared:
 * ChangeHolderPage shows the new holder and hides the old one, and PalletePageController
 * subscribes to move its page icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorPalleteController : MonoBehaviour
{
    public Action<int> OnColorSelected { get; set; }
    public Action<int> OnPageChanged { get; set; }

    /// <summary>
    /// Stays 0 until the first selection goes through OnItemClicked.
    /// </summary>
    public int SelectedNumber { get; private set; }

    private const int MAX_HORIZONTAL_ITEM_SIZE = 6;
    private const int MAX_VERTICAL_ITEM_SIZE = 2;

    [SerializeField]
    private GameObject colorPalletePrefab;
    [SerializeField]
    private GameObject palleteGroupPrefab;
    [SerializeField]
    private Button findButton;
    [SerializeField]
    private Swipe swipe;
    [SerializeField]
    private PalletePageController palletePageController;

    private PictureInformation pictureInfo;
    private List<ColorPallete> colorPalletes;
    private List<GameObject> palleteHolders;
    private int holderPage;

    public void SetUp(PictureInformation pictureInfo)
    {
        this.pictureInfo = pictureInfo;

        int colorCount = pictureInfo.GetColorCount();
        CreateHolders(colorCount);

        colorPalletes = new List<ColorPallete>(colorCount);
        for (int i = 0; i < colorCount; i++)
        {
            // Integer division by 12 puts colors 0 to 11 in holder 0 and color 13 in holder 1.
            int holderIndex = i / (MAX_HORIZONTAL_ITEM_SIZE * MAX_VERTICAL_ITEM_SIZE);

            GameObject obj = Instantiate(colorPalletePrefab, palleteHolders[holderIndex].transform, false);
            ColorPallete colorPallete = obj.GetComponent<ColorPallete>();
            colorPallete.OnColorClicked = OnItemClicked;
            colorPallete.SetUp(pictureInfo.GetColor(i), i);
            colorPalletes.Add(colorPallete);
        }

        // Swatches start with the completion state saved in pictureInfo rather than all
        // incomplete.
        UpdateAllCompleted();

        OnPageChanged += ChangeHolderPage;

        // A left swipe asks for the next page and a right swipe for the previous one; the clamp
        // stops at the ends, so swiping past the last page re-raises the current page index.
        swipe.OnLeftSwipe = () => { OnPageChanged?.Invoke(Mathf.Clamp(holderPage + 1, 0, palleteHolders.Count - 1)); };
        swipe.OnRightSwipe = () => { OnPageChanged?.Invoke(Mathf.Clamp(holderPage - 1, 0, palleteHolders.Count - 1)); };
    }

    private void CreateHolders(int colorCount)
    {
        // Rounds up so a partial page still gets a holder: 13 colors give ceil(13 / 12) = 2
        // holders.
        int holderCount = Mathf.CeilToInt((float)colorCount / (MAX_HORIZONTAL_ITEM_SIZE * MAX_VERTICAL_ITEM_SIZE));
        palleteHolders = new List<GameObject>(holderCount);
        for (int i = 0; i < holderCount; i++)
        {
            palleteHolders.Add(Instantiate(palleteGroupPrefab, transform));
            palleteHolders[i].SetActive(false);
        }

        // Only the first page starts visible, which matches holderPage starting at 0.
        palleteHolders[0].SetActive(true);
        // The page indicator gets the same holder count, so its icons line up with the pages.
        palletePageController.SetUp(holderCount);
    }

    /// <summary>
    /// Exactly one swatch ends up selected; an index outside the list clears every selection.
    /// </summary>
    public void SetColorSelected(int index)
    {
        for (int i = 0; i < colorPalletes.Count; i++)
        {
            colorPalletes[i].SetSelected(i == index);
        }
    }

    public void UpdateAllCompleted()
    {
        for (int i = 0; i < colorPalletes.Count; i++)
        {
            colorPalletes[i].SetCompleted(pictureInfo.IsColorComplete(i));
        }
    }

    /// <summary>
    /// Returns true only when the color has just turned complete; an unchanged state, or a change
    /// back to incomplete, returns false.
    /// </summary>
    public bool UpdateCompleted(int colorNumber)
    {
        bool isComplete = pictureInfo.IsColorComplete(colorNumber);
        if (colorPalletes[colorNumber].IsCompleted != isComplete)
        {
            colorPalletes[colorNumber].SetCompleted(isComplete);
            return isComplete;
        }
        return false;
    }

    /// <summary>
    /// Selects the first swatch in palette order that is not marked complete; if all are complete
    /// nothing happens.
    /// </summary>
    public void UnCompletedColorSelected()
    {
        for (int i = 0; i < colorPalletes.Count; i++)
        {
            if (!colorPalletes[i].IsCompleted)
            {
                OnItemClicked(i);
                return;
            }
        }
    }

    private void OnItemClicked(int number)
    {
        SetColorSelected(number);
        SelectedNumber = number;
        OnColorSelected?.Invoke(number);
        // Moves to the page that holds the swatch, so number 15 raises page 15 / 12 = 1.
        OnPageChanged?.Invoke(number / (MAX_HORIZONTAL_ITEM_SIZE * MAX_VERTICAL_ITEM_SIZE));

        // The find button works only while the selected swatch is not marked complete.
        findButton.interactable = !colorPalletes[number].IsCompleted;
    }

    private void ChangeHolderPage(int page)
    {
        palleteHolders[holderPage].gameObject.SetActive(false);
        // The clamp keeps holderPage a valid index even if a subscriber raises a page out of
        // range.
        this.holderPage = Mathf.Clamp(page, 0, palleteHolders.Count - 1);
        palleteHolders[holderPage].gameObject.SetActive(true);
    }
}

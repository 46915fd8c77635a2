/*
 * Shows page icons for the palette: SetUp adds one full icon and one empty icon for each further
 * page, and each OnPageChanged moves the full icon to that sibling index so it sits at the current
 * page's position.
 */
using UnityEngine;

public class PalletePageController : MonoBehaviour
{
    [SerializeField]
    private GameObject pageEmptyIconPrefab;
    [SerializeField]
    private GameObject pageFullIconPrefab;
    [SerializeField]
    private ColorPalleteController colorPalleteController;

    private GameObject fullIcon;

    private void Start()
    {
        // Subscribed in Start, so only page changes raised after this object starts move the icon.
        colorPalleteController.OnPageChanged += ChangedPage;
    }

    public void SetUp(int count)
    {
        // With one page or none, no icons are made and fullIcon stays null, so ChangedPage does
        // nothing.
        if (count > 1)
        {
            fullIcon = Instantiate(pageFullIconPrefab, transform);
        }

        for (int i = 1; i < count; i++)
        {
            Instantiate(pageEmptyIconPrefab, transform);
        }
    }

    private void ChangedPage(int page)
    {
        if (fullIcon)
        {
            fullIcon.transform.SetSiblingIndex(page);
        }
    }
}

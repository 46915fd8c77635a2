/*
 * Drives a minimap that mirrors the play view at one fifth of its size. Init sizes the panel and
 * the picture from the zoom controller and the picture content, takes the grayscale and colored
 * textures from PlayController, and subscribes GridUpdate and MoveUpdate to zoom and move events.
 * GridUpdate shows the minimap only while a cell is at least 20 units. Whenever it shows or hides
 * it, the back button and the settings canvas are set the opposite way. While shown, GridUpdate
 * sizes a frame of four bars for the visible area. MoveUpdate moves that frame to follow the
 * content's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour
{
    private const float THICKNESS = 1f;
    private const float SCALE_RATIO = 5;

    private Vector2 MINI_MAP_SIZE;
    private Vector2 VIEW_SIZE;
    private Vector2 contentViewSize;

    [SerializeField]
    private GameObject contents;
    [SerializeField]
    private RectTransform pictureContents;
    [SerializeField]
    private RawImage grayScaleMiniMap;
    [SerializeField]
    private RawImage colorMiniMap;
    [SerializeField]
    private PlayController playController;
    [SerializeField]
    private ZoomController zoomController;
    [SerializeField]
    private RectTransform[] grids;
    [SerializeField]
    private RectTransform gridHolder;
    [SerializeField]
    private RectTransform pictureContent;
    [SerializeField]
    private GameObject backButton;

    private Vector2 gridSize;

    public void Init()
    {
        // Includes the picture's x scale before dividing by SCALE_RATIO; 1000 units wide at scale
        // 1 gives 200.
        MINI_MAP_SIZE = pictureContent.rect.size * pictureContent.localScale.x / SCALE_RATIO;
        VIEW_SIZE = zoomController.RectT.rect.size / SCALE_RATIO;
        contentViewSize = zoomController.ContentRectT.rect.size / SCALE_RATIO;

        (transform as RectTransform).sizeDelta = contentViewSize;

        pictureContents.sizeDelta = MINI_MAP_SIZE;
        grayScaleMiniMap.texture = playController.GrayscaleTexture;
        colorMiniMap.texture = playController.ColoredTexture;

        zoomController.OnZoom += GridUpdate;
        zoomController.OnMove += MoveUpdate;

        // Sizes the frame for an unzoomed view right after setup, before any zoom event.
        GridUpdate(1f);
    }

    private void GridUpdate(float scale)
    {
        if (playController.GetCellSize() >= 20)
        {
            // The activeSelf checks make the minimap, back button and canvas switch only when
            // crossing the threshold, not on every zoom step.
            if(!contents.activeSelf)
            {
                contents.SetActive(true);
                backButton.SetActive(false);
                MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(false);
            }
        }
        else
        {
            if(contents.activeSelf)
            {
                contents.SetActive(false);
                backButton.SetActive(true);
                MonoSingleton<SettingMgr>.Instance.SetActiveCanvas(true);
            }

            return;
        }

        // The frame shrinks as the zoom grows: a view 200 wide at scale 2 gives a frame 100 wide.
        gridSize.x = VIEW_SIZE.x * (1 / scale);
        gridSize.y = VIEW_SIZE.y * (1 / scale);

        // grids 0 and 1 are the top and bottom bars and 2 and 3 the right and left ones; the extra
        // THICKNESS on the horizontal bars lets the corners meet.
        grids[0].sizeDelta = new Vector2(gridSize.x + THICKNESS, THICKNESS);
        grids[0].anchoredPosition = new Vector2(0f, gridSize.y / 2);

        grids[1].sizeDelta = new Vector2(gridSize.x + THICKNESS, THICKNESS);
        grids[1].anchoredPosition = new Vector2(0f, -gridSize.y / 2);

        grids[2].sizeDelta = new Vector2(THICKNESS, gridSize.y + THICKNESS / 2);
        grids[2].anchoredPosition = new Vector2(gridSize.x / 2, 0f);

        grids[3].sizeDelta = new Vector2(THICKNESS, gridSize.y + THICKNESS / 2);
        grids[3].anchoredPosition = new Vector2(-gridSize.x / 2, 0f);
    }

    private void MoveUpdate()
    {
        float sizeX = zoomController.ContentRectT.rect.size.x * zoomController.ContentRectT.localScale.x;
        // Turns the content's anchored x into a fraction of its scaled width: centered content
        // gives 0.5, and a shift of half the width gives 1 or 0.
        float moveX = (sizeX / 2 + zoomController.ContentRectT.anchoredPosition.x) / sizeX;
        float sizeY = zoomController.ContentRectT.rect.size.y * zoomController.ContentRectT.localScale.y;
        float moveY = (sizeY / 2 + zoomController.ContentRectT.anchoredPosition.y) / sizeY;

        // Converts that fraction back to minimap units around the center; 0.5 on both axes leaves
        // the frame centered.
        Vector2 nextPos = contentViewSize / 2 - new Vector2(moveX, moveY) * contentViewSize;
        gridHolder.anchoredPosition = nextPos;
    }
}

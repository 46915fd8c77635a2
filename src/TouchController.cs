/*
 * Maps screen positions to picture cells for the play input. The touch field's screen rectangle is
 * computed once in the constructor and used for containment tests. TouchedCellIndex converts a
 * screen point into the picture content's local space and then into cell coordinates, and rejects
 * points outside the content or on cells numbered -1.
 */
using UnityEngine;

public class TouchController
{
    PlayController playController;
    private PictureInformation _pictureInfo;
    private Rect _touchField;
    private RectTransform _contentField;

    private Camera mainCam;
    
    public TouchController(PictureInformation pictureInfo, RectTransform touchField, RectTransform contentField)
    {
        _pictureInfo = pictureInfo;
        // Stored as a screen rectangle when the object is built, so later layout changes to the
        // field are not reflected here.
        _touchField = Utilities.GetScreenCoordinates(touchField);
        _contentField = contentField;
        mainCam = Camera.main;
    }

    public bool ContainsTouchField(Vector2 screenPos)
    {
        return _touchField.Contains(screenPos);
    }

    public bool TouchFieldCheck(Vector2 screenPos)
    {
        // Touches are rejected while settings are open or raycasts are blocked, even when they
        // land inside the field.
        if (MonoSingleton<SettingMgr>.Instance.IsOpen || MonoSingleton<BlockRayCastMgr>.Instance.IsBlocking)
        {
            return false;
        }

        if (!(ContainsTouchField(screenPos)))
        {
            return false;
        }

        return true;
    }

    // 화면 터치 시 어떤 셀을 터치했는지 인덱스 구해줌
    public bool TouchedCellIndex(Vector2 screenPos, out int x, out int y)
    {
        x = y = 0;
        Vector2 mousePos;
        // A null camera is what RectTransformUtility expects for a Screen Space - Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_contentField, screenPos, null, out mousePos);
        Vector2 contentSize = new Vector2(_contentField.rect.width, _contentField.rect.height);

        // 피봇이 0.5f 이므로 왼쪽 아래를 0,0으로 잡기 위해서 높이와 넓이를 더해줌
        mousePos.x += contentSize.x / 2f;
        mousePos.y += contentSize.y / 2f;

        // The bounds check is inclusive, so a point exactly on the right or top edge is accepted
        // and then clamped to the last cell.
        if (mousePos.x >= 0 && mousePos.y >= 0 && mousePos.x <= contentSize.x && mousePos.y <= contentSize.y)
        {
            CalculateCellFromPosition(mousePos, contentSize, out x, out y);

            // Cells numbered -1 are not paintable, so such a touch reports no cell.
            if (_pictureInfo.GetColorNumber(x, y) == -1) return false;

            return true;
        }

        return false;
    }

    private void CalculateCellFromPosition(Vector2 localPosition, Vector2 contentSize, out int xCell, out int yCell)
    {
        // Example: content 3500 wide with 50 columns and a local x of 1000 gives a ratio of 0.2857
        // and cell 14.
        Vector2 mouseRatio = new Vector2(localPosition.x / contentSize.x, localPosition.y / contentSize.y);
        xCell = Mathf.FloorToInt(_pictureInfo.Width * mouseRatio.x);
        yCell = Mathf.FloorToInt(_pictureInfo.Height * mouseRatio.y);

        // Clamping covers a ratio of exactly 1, which would otherwise give Width, one past the
        // last index.
        xCell = Mathf.Clamp(xCell, 0, _pictureInfo.Width - 1);
        yCell = Mathf.Clamp(yCell, 0, _pictureInfo.Height - 1);
    }
}

/*
 * Handles the paint and find items during play. PaintClick toggles paint mode, or, with no paint
 * left, asks AdMobMgr for a rewarded ad whose reward adds five paints. UsePaint then flood-fills
 * the connected region of the tapped cell's color number, updating progress and the colored
 * texture, and spends one paint. UseFindItem finds the first unpainted cell of the palette's
 * selected color in row order, zooms in and pans the view to that cell. The paint count is kept in
 * PlayerPrefs, so it carries over between sessions.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemController : MonoBehaviour
{
    [SerializeField]
    private PlayController playController;
    [SerializeField]
    private ZoomController zoomController;

    [SerializeField]
    private Text remainingPaintText;
    [SerializeField]
    private GameObject paintAdMark;
    [SerializeField]
    private GameObject paintEffectImage;

    public bool IsUsePaint { get; private set; }

    private PictureInformation pictureInfo;

    private const int REWARD_PAINT_AMOUNT = 5;

    public int RemainingPaint
    {
        // Falls back to 5 when no count has been saved yet.
        get => PlayerPrefs.GetInt(nameof(RemainingPaint), 5);
        set => PlayerPrefs.SetInt(nameof(RemainingPaint), value);
    }

    private float WhenUsedFindItemChangeZoomScale
    {
        // The find item zooms to three quarters of the maximum zoom.
        get => zoomController.MaxZoom * 0.75f;
    }

    private void Start()
    {
        pictureInfo = MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo;
        SetRemainingPaintText();
        paintEffectImage.SetActive(false);
    }

    public void PaintClick()
    {
        // The mode is toggled first and then forced off when paint is out, so the ad path never
        // leaves paint mode on.
        IsUsePaint = !IsUsePaint;

        if (RemainingPaint <= 0)
        {
            MonoSingleton<AdMobMgr>.Instance.ShowRewardAd(GetReward);
            IsUsePaint = false;
        }
        else
        {
            MonoSingleton<SoundMgr>.Instance.PlayEfx(nameof(AudioClipName.item_click));
        }

        paintEffectImage.SetActive(IsUsePaint);
    }

    public void UsePaint(int startX, int startY)
    {
        int colorNumber = pictureInfo.GetColorNumber(startX, startY);
        // A cell already painted in its own color stops the fill and turns paint mode off without
        // spending paint.
        if (pictureInfo.GetProgress(startX, startY) == colorNumber)
        {
            IsUsePaint = false;
            paintEffectImage.SetActive(false);
            return;
        }

        System.Collections.Generic.Queue<Vector2Int> queue = new System.Collections.Generic.Queue<Vector2Int>();
        queue.Enqueue(new Vector2Int(startX, startY));

        // visited is indexed [y, x], matching a Height by Width grid.
        bool[,] visited = new bool[pictureInfo.Height, pictureInfo.Width];
        visited[startY, startX] = true;

        while (queue.Count > 0)
        {
            Vector2Int vec = queue.Dequeue();

            PaintColorSet(vec.x, vec.y, colorNumber);

            // The two loops visit all eight neighbours, so the fill also spreads diagonally; the
            // center offset is skipped because the cell is already visited.
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    int nextX = vec.x + j;
                    int nextY = vec.y + i;

                    if (nextX >= 0 && nextX < pictureInfo.Width &&
                        nextY >= 0 && nextY < pictureInfo.Height &&
                        !visited[vec.y + i, vec.x + j])
                    {
                        int number = pictureInfo.GetColorNumber(vec.x + j, vec.y + i);

                        // Cells numbered -1 are never queued or marked; cells of another color are
                        // marked but not queued, so each is checked only once.
                        if (number != -1)
                        {
                            if (number == colorNumber)
                                queue.Enqueue(new Vector2Int(vec.x + j, vec.y + i));

                            visited[vec.y + i, vec.x + j] = true;
                        }
                    }
                }
            }
        }

        // PlayController refreshes once after the whole fill instead of once per cell.
        playController.UpdateProgress();

        // One paint is spent per fill, whatever number of cells changed.
        RemainingPaint--;
        SetRemainingPaintText();

        IsUsePaint = false;
        paintEffectImage.SetActive(false);
    }

    private void PaintColorSet(int x, int y, int colorNumber)
    {
        int progress = pictureInfo.GetProgress(x, y);
        if (progress != colorNumber)
        {
            // Only cells that don't already hold this color lower the color's Left count, so a
            // repainted cell is not counted twice.
            pictureInfo.ColorInfos[colorNumber].Left--;
            pictureInfo.SetProgress(x, y, colorNumber);
            playController.ColoredTexture.SetPixel(x, y, pictureInfo.GetColor(colorNumber));
        }
    }

    private void SetRemainingPaintText()
    {
        // At zero paint the ad mark replaces the count, which matches PaintClick offering an ad.
        if (RemainingPaint <= 0)
        {
            paintAdMark.SetActive(true);
            remainingPaintText.gameObject.SetActive(false);
        }
        else
        {
            paintAdMark.SetActive(false);
            remainingPaintText.gameObject.SetActive(true);
            remainingPaintText.text = RemainingPaint.ToString();
        }
    }

    public void UseFindItem()
    {
        MonoSingleton<SoundMgr>.Instance.PlayEfx(nameof(AudioClipName.item_click));

        int selectedNumber = playController.PalleteController.SelectedNumber;
        Vector2Int nextIndex = FindUnresolvedIndex(selectedNumber);

        // (-1, -1) is FindUnresolvedIndex's result when no cell of the selected color is left
        // unpainted; the zoom is then left unchanged.
        if (nextIndex.x == -1 || nextIndex.y == -1)
            return;

        zoomController.Zoom(WhenUsedFindItemChangeZoomScale);

        float cellSize = playController.GetCellSize();

        // Turns the cell index into an offset from the picture's center, taken at the cell's
        // middle: width 10, cell size 20 and x index 2 give -100 + 40 + 10 = -50.
        Vector2 nextPos = new Vector2(-pictureInfo.Width / 2f * cellSize, -pictureInfo.Height / 2f * cellSize)
                        + new Vector2(nextIndex.x * cellSize, nextIndex.y * cellSize)
                        + new Vector2(cellSize / 2, cellSize / 2);

        // The content is moved by the negated offset, the opposite of the cell's offset from the
        // picture center.
        zoomController.Move(-nextPos);
    }

    private Vector2Int FindUnresolvedIndex(int colorNumber)
    {
        // Scans row by row from y = 0, so the hit is the lowest y first and then the lowest x.
        for (int i = 0; i < pictureInfo.Height; i++)
        {
            for (int j = 0; j < pictureInfo.Width; j++)
            {
                if (pictureInfo.GetColorNumber(j, i) == colorNumber && pictureInfo.GetProgress(j, i) != colorNumber)
                {
                    return new Vector2Int(j, i);
                }
            }
        }

        return new Vector2Int(-1, -1);
    }

    private void GetReward()
    {
        RemainingPaint += REWARD_PAINT_AMOUNT;
        SetRemainingPaintText();
    }
}

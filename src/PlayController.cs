/*
 * Drives a paint-by-number picture. Start loads the active picture, builds its layered textures,
 * sizes the picture to the zoom area and sets up the palette. Input calls ColorSet per cell, which
 * updates the remaining counts and the colored texture, then UpdateProgress checks palette and
 * level completion. Zoom and move events from ZoomController go to UpdateNumbers, which shows cell
 * numbers and grid lines only for the visible cells once cells are large enough, and they fade the
 * grayscale layer while zooming in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayController : MonoBehaviour
{
    /// <summary>
    /// Layout relied on by the properties below: index 0 mask, 1 grayscale, 2 colored, then one
    /// selection texture per color starting at index 3.
    /// </summary>
    private List<Texture2D> _gameTextures;

    [SerializeField]
    private RawImage _maskImage;
    [SerializeField]
    private RawImage _grayscaleImage;
    [SerializeField]
    private RawImage _selectionImage;
    [SerializeField]
    private RawImage _coloredImage;
    [SerializeField]
    private PlayInputController playInputController;
    [SerializeField]
    private GridLineController gridLineController;
    [SerializeField]
    private RectTransform pictureContent;
    [SerializeField]
    private ColorPalleteController colorPalleteController;
    [SerializeField]
    private ColorNumbersText colorNumbersText;
    [SerializeField]
    private MiniMap miniMap;
    [SerializeField]
    private GameObject fireworksPaticle;

    private ZoomController zoomController;
    private float startCellSize;
    private Color numbersTextColor = Color.black;

    /// <summary>
    /// Picture content is laid out at 70 units per cell and then scaled down, so every cell-size
    /// threshold here is compared against the on-screen size that GetCellSize returns.
    /// </summary>
    public const float MAX_CELL_SIZE = 70;
    public const float MIN_CELL_SIZE_FOR_NUMBERS = 20;
    public const float MAX_STARTING_CELL_SIZE = 18f;
    public const float GRAYSCALE_COLOR_ALPHA = 0.4f;
    public const float SELECTION_COLOR_ALPHA = 0.2f;
    public const float INCORRECT_COLOR_ALPHA = 0.3f;
    [Tooltip("The maximum size a single pixel cell can be when zoomed all the way in. Controls how much the player can zoom into a picture.")]
    public const float EDDGE_PADDING = 25;
    private const float GRAYSCALE_HIDE_CELL_SIZE = 30;

    public Texture2D MaskTexture => _gameTextures[0];
    public Texture2D GrayscaleTexture => _gameTextures[1];
    public Texture2D ColoredTexture => _gameTextures[2];
    /// <summary>
    /// Example: with color 2 selected, this reads index 5.
    /// </summary>
    public Texture2D SelectionTexture => _gameTextures[3 + SelectedColorIndex];
    public int SelectedColorIndex { get; private set; }
    public PictureInformation PictureInfo { get; private set; }
    public RectTransform PictureContent => pictureContent;
    public ColorPalleteController PalleteController => colorPalleteController;

    /// <summary>
    /// SetUpTexture must come before SetupPictureArea, because the area setup ends by initializing
    /// the minimap and computing the starting cell size from the laid-out content.
    /// </summary>
    private void Start()
    {
        PictureInfo = MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo;
        zoomController = playInputController.GetZoomController;
        zoomController.OnZoom += OnZoomed;
        zoomController.OnMove += OnMoved;

        SetUpTexture();
        SetupPictureArea(PictureInfo);

        colorPalleteController.SetUp(PictureInfo);
        colorPalleteController.OnColorSelected += OnColorSelected;
        colorPalleteController.UnCompletedColorSelected();        
    }

    private void SetUpTexture()
    {
        _gameTextures = TextureMgr.LoadGameTextures(PictureInfo, GRAYSCALE_COLOR_ALPHA, SELECTION_COLOR_ALPHA, INCORRECT_COLOR_ALPHA);
        _maskImage.texture = MaskTexture;
        _grayscaleImage.texture = GrayscaleTexture;
        _selectionImage.texture = SelectionTexture;
        _coloredImage.texture = ColoredTexture;

        // Anchors and pivots the numbers text at the picture's top-left, so the anchoredPosition
        // set in the UpdateNumbers overload counts right and down from that corner.
        colorNumbersText.fontSize = 34;
        colorNumbersText.text = " 0123456789";
        colorNumbersText.verticalOverflow = VerticalWrapMode.Overflow;
        colorNumbersText.horizontalOverflow = HorizontalWrapMode.Overflow;
        colorNumbersText.LetterSpacing = 2;
        colorNumbersText.rectTransform.sizeDelta = Vector2.zero;
        colorNumbersText.rectTransform.anchorMin = new Vector2(0, 1);
        colorNumbersText.rectTransform.anchorMax = new Vector2(0, 1);
        colorNumbersText.rectTransform.pivot = new Vector2(0, 1);
    }

    private void SetupPictureArea(PictureInformation pictureInfo)
    {
        float maxWidth = zoomController.ContentRectT.rect.width - EDDGE_PADDING * 2;
        float maxHeight = zoomController.ContentRectT.rect.height - EDDGE_PADDING * 2;

        float pictureOriginalWidth = pictureInfo.Width * MAX_CELL_SIZE;
        float pictureOriginalHeight = pictureInfo.Height * MAX_CELL_SIZE;

        // Scale at which the whole picture fits inside the padded zoom area, never above 1.
        float maxScale = Mathf.Min(maxWidth / pictureOriginalWidth, maxHeight / pictureOriginalHeight, 1);
        // The picture width cancels out, so this always comes to 18 / 70 ≈ 0.257. Example: a 50x50
        // picture in a 1000-wide, 1600-high area is 3500 units wide, fits at 950 / 3500 ≈ 0.271,
        // and so starts at 0.257, with cells 18 units wide.
        float startScale = Mathf.Min((pictureInfo.Width * MAX_STARTING_CELL_SIZE) / pictureOriginalWidth, (pictureInfo.Height * MAX_STARTING_CELL_SIZE) / pictureOriginalHeight, 1);
        float readyScale = Mathf.Min(maxScale, startScale);

        pictureContent.sizeDelta = new Vector2(pictureOriginalWidth, pictureOriginalHeight);
        pictureContent.localScale = new Vector3(readyScale, readyScale, 1);
        // At maximum zoom the content scale returns to 1, so each cell is again 70 units; in the
        // example above MaxZoom ≈ 3.89.
        zoomController.MaxZoom = 1 / readyScale;

        colorNumbersText.PictureInfo = pictureInfo;
        UpdateNumbers();

        gridLineController.SetupGridLines(PictureInfo, MAX_CELL_SIZE);
        gridLineController.SetGridAlpha(0);

        // Baseline for the grayscale fade in OnZoomed, taken at the starting zoom.
        startCellSize = GetCellSize();

        miniMap.Init();
    }

    public void ColorSet(int x, int y)
    {
        // Cells whose progress already equals the selected color are left untouched, so repainting
        // a cell never changes the counts twice.
        int targetColor = PictureInfo.GetColorNumber(x, y);

        if (PictureInfo.IsCompletedCell(x, y)) { return; }

        Color selectionColor = PictureInfo.GetColor(SelectedColorIndex);

        if (PictureInfo.GetProgress(x, y) == SelectedColorIndex)
        {
            return;
        }

        // A correct paint lowers that color's remaining count by one.
        if (SelectedColorIndex == targetColor)
        {
            if(PictureInfo.GetProgress(x, y) == targetColor) { return; }
            PictureInfo.ColorInfos[targetColor].Left -= 1;
            MonoSingleton<SoundMgr>.Instance.PlayEfx("play_normal_click");
        }
        // 잘못 칠함
        else
        {
            // A wrong paint over a correct cell gives the count back, and the wrong color is drawn
            // faint at INCORRECT_COLOR_ALPHA.
            if (PictureInfo.GetProgress(x, y) == targetColor)
            {
                PictureInfo.ColorInfos[targetColor].Left += 1;
            }
            selectionColor.a = INCORRECT_COLOR_ALPHA;
            Vibrate();
        }

        // Progress is recorded and the pixel set, but the texture is only uploaded by Apply inside
        // UpdateProgress.
        PictureInfo.SetProgress(x, y, SelectedColorIndex);
        ColoredTexture.SetPixel(x, y, selectionColor);

        UpdateProgress();
    }

    private void Vibrate()
    {
        if (MonoSingleton<SettingMgr>.Instance.UseVibration)
        {
            Vibration.Vibrate(100);
        }
    }

    /// <summary>
    /// Uploads the painted pixels, refreshes the numbers and the palette, and moves selection to an
    /// unfinished color when the current one has just been completed.
    /// </summary>
    public void UpdateProgress()
    {
        ColoredTexture.Apply();
        UpdateNumbers();

        if(colorPalleteController.UpdateCompleted(SelectedColorIndex))
        {
            colorPalleteController.UnCompletedColorSelected();
        }
        colorPalleteController.UpdateAllCompleted();

        // On level completion, saves the result, drops the saved progress, zooms fully out,
        // switches the canvas to render through the main camera, spawns fireworks and blocks
        // input. After 4 s, DelayOnCompleted unblocks input and loads the Complete scene.
        if (PictureInfo.IsLevelComplete())
        {
            MonoSingleton<PictureInfoMgr>.Instance.SaveCompleteData(MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo.Index);
            MonoSingleton<PictureInfoMgr>.Instance.DeleteProgress(MonoSingleton<PictureInfoMgr>.Instance.ActivePictureInfo);
            CompleteButtonController.PREV_SCEEN_IS_PLAY = true;
            zoomController.Zoom(1);
            Canvas canvas = GetComponentInParent<Canvas>();
            canvas.worldCamera = Camera.main;
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            Instantiate(fireworksPaticle);
            MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(true);
            MonoSingleton<SoundMgr>.Instance.PlayEfx("Complete");
            Invoke("DelayOnCompleted", 4f);
        }
    }

    private void DelayOnCompleted()
    {
        MonoSingleton<BlockRayCastMgr>.Instance.OnOffBlockObject(false);
        MonoSingleton<SceneMgr>.Instance.LoadScene("Complete");
    }

    /// <summary>
    /// Fades the grayscale layer from fully visible at the starting cell size to hidden at 30
    /// units. Example: starting at 18, a 24-unit cell gives 1 - 6 / 12 = 0.5.
    /// </summary>
    private void OnZoomed(float currentZoom)
    {
        UpdateNumbers();

        float cellSizeAfterZoom = GetCellSize();
        float grayscaleAlpha;

        if (cellSizeAfterZoom >= GRAYSCALE_HIDE_CELL_SIZE)
        {
            grayscaleAlpha = 0f;
        }
        else
        {
            grayscaleAlpha = 1 - ((cellSizeAfterZoom - startCellSize) / (GRAYSCALE_HIDE_CELL_SIZE - startCellSize));
        }

        _grayscaleImage.color = new Color(1f, 1f, 1f, grayscaleAlpha);
    }

    private void OnMoved()
    {
        UpdateNumbers();
    }

    private void OnColorSelected(int colorNumber)
    {
        SelectedColorIndex = colorNumber;
        _selectionImage.texture = SelectionTexture;
    }

    // 색상 숫자 업데이트
    private void UpdateNumbers()
    {
        // Below 20 units per cell, the numbers and grid are hidden; at or above it, only the cells
        // inside the zoom frame get numbers.
        float cellSize = GetCellSize();

        if (cellSize >= MIN_CELL_SIZE_FOR_NUMBERS)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 0 gives the left and bottom edges and index 2 gives the right and
            // top edges.
            Vector3[] pictureContentCorners = new Vector3[4];
            Vector3[] zoomFrameCorners = new Vector3[4];
            pictureContent.GetWorldCorners(pictureContentCorners);
            zoomController.RectT.GetWorldCorners(zoomFrameCorners);

            float pictureLeft = pictureContentCorners[0].x;
            float pictureRight = pictureContentCorners[2].x;
            float pictureTop = pictureContentCorners[2].y;
            float pictureBottom = pictureContentCorners[0].y;

            float zoomFrameLeft = zoomFrameCorners[0].x;
            float zoomFrameRight = zoomFrameCorners[2].x;
            float zoomFrameTop = zoomFrameCorners[2].y;
            float zoomFrameBottom = zoomFrameCorners[0].y;

            float pictureWidth = pictureRight - pictureLeft;
            float pictureHeight = pictureTop - pictureBottom;

            // Each blank is the fraction of the picture lying outside the frame on that side, or 0
            // when that side is fully visible.
            float leftBlank = Mathf.Max(0, zoomFrameLeft - pictureLeft) / pictureWidth;
            float rightBlank = Mathf.Max(0, pictureRight - zoomFrameRight) / pictureWidth;
            float topBlank = Mathf.Max(0, pictureTop - zoomFrameTop) / pictureHeight;
            float bottomBlank = Mathf.Max(0, zoomFrameBottom - pictureBottom) / pictureHeight;

            // Example: a 50-cell-wide picture with 0.2 cut off on the left and 0.3 on the right
            // gives startX 10 and endX 50 - 15 - 1 = 34.
            int rectStartX = Mathf.FloorToInt(leftBlank * PictureInfo.Width);
            int rectStartY = Mathf.FloorToInt(bottomBlank * PictureInfo.Height);
            int rectEndX = PictureInfo.Width - Mathf.FloorToInt(rightBlank * PictureInfo.Width) - 1;
            int rectEndY = PictureInfo.Height - Mathf.FloorToInt(topBlank * PictureInfo.Height) - 1;

            UpdateNumbers(colorNumbersText, rectStartX, rectStartY, rectEndX, rectEndY);
            // Numbers and grid fade in as cells grow past 20 units, reaching alpha 1 at about
            // 53.3. Example: a 36.7-unit cell gives 0.5.
            float a = (cellSize - MIN_CELL_SIZE_FOR_NUMBERS) / 33.333332f;
            numbersTextColor.a = a;
            colorNumbersText.color = numbersTextColor;

            gridLineController.SetGridAlpha(a);
        }
        else
        {
            // An end of -1, below the start of 0, makes the range empty, so no numbers are drawn.
            UpdateNumbers(colorNumbersText, 0, 0, -1, -1);
            numbersTextColor.a = 0;
            gridLineController.SetGridAlpha(0);
            colorNumbersText.color = numbersTextColor;
        }
    }

    /// <summary>
    /// Positions the numbers text on the center of the top-left visible cell, in unscaled content
    /// units measured from the picture's top-left corner.
    /// </summary>
    private void UpdateNumbers(ColorNumbersText numbersText, int startX, int startY, int endX, int endY)
    {
        numbersText.StartX = startX;
        numbersText.StartY = startY;
        numbersText.EndX = endX;
        numbersText.EndY = endY;
        numbersText.CellSize = MAX_CELL_SIZE;

        float offset = MAX_CELL_SIZE / 2;
        float left = startX * MAX_CELL_SIZE + offset;
        // Y is negative because it counts down from the top. Example: with a height of 50 and endY
        // 49, bottom is -35, the center of the top row.
        float bottom = -((PictureInfo.Height - endY - 1) * MAX_CELL_SIZE + offset);
        numbersText.rectTransform.anchoredPosition = new Vector2(left, bottom);
        // Marks the text dirty so the new range and position are redrawn.
        numbersText.SetAllDirty();
    }

    /// <summary>
    /// On-screen width of one cell: content width times base scale times zoom, divided by cell
    /// count. This equals 70 * readyScale * CurrentZoom.
    /// </summary>
    public float GetCellSize()
    {
        return pictureContent.rect.width * pictureContent.localScale.x * zoomController.CurrentZoom / PictureInfo.Width;
    }
}

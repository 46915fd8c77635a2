/*
 * Turns pointer and touch input on the play field into a four-state machine, run once per frame in
 * Update. From None, a quick tap paints one cell (or applies the paint item), holding for 0.2 s
 * starts drag painting, moving 30 px starts panning, and a second finger starts pinch zoom.
 * Releasing or lifting fingers returns to None. The touch-field flag is set from outside through
 * SetTouchFieldPointerState, and cell lookup goes through a TouchController built in Start.
 */
using UnityEngine;

public class PlayInputController : MonoBehaviour
{
    public enum State
    {
        None,
        DragFill,
        Move,
        Zoom
    }

    [SerializeField]
    private PlayController playController;
    [SerializeField]
    private ZoomController zoomController;

    [SerializeField]
    private ItemController itemController;


    /// <summary>
    /// A press turns into drag painting after 0.2 s held, or into panning once it has moved 30
    /// screen pixels from where it started.
    /// </summary>
    private const float DELAY_TILL_DRAG = 0.2f;
    private const float MOVEMENT_AMOUNT_TO_CHANGE = 30f;

    private TouchController touchController;

    private float touchDownTime;
    private Vector3 firstTouchPos;
    private bool IsTouching;
    /// <summary>
    /// Gates which new presses and pinches are accepted; SetTouchFieldPointerState updates it.
    /// </summary>
    private bool isTouchFieldPointTouching;

    public State CurrentState { get; private set; }

    public ZoomController GetZoomController { get { return zoomController; } }


    private void Start()
    {
        touchController = new TouchController(playController.PictureInfo, transform as RectTransform, playController.PictureContent);
    }

    private void Update()
    {
        switch (CurrentState)
        {
            case State.None:
                NoneUpdate();
                break;
            case State.DragFill:
                DragFillUpdate();
                break;
            case State.Move:
                MoveUpdate();
                break;
            case State.Zoom:
                ZoomUpdate();
                break;
        }
    }

    private void NoneUpdate()
    {
        // A pinch takes priority over any pending single press, which is dropped.
        if (Input.touchCount >= 2 && isTouchFieldPointTouching)
        {
            IsTouching = false;
            CurrentState = State.Zoom;
            return;
        }

        if (!IsTouching)
        {
            if (Input.GetMouseButtonDown(0) && isTouchFieldPointTouching)
            {
                IsTouching = true;
                firstTouchPos = Input.mousePosition;
                touchDownTime = Time.time;
            }
        }
        else
        {
            // A release before either threshold counts as a tap. With the paint item active, the
            // item is applied instead of a normal paint.
            if (Input.GetMouseButtonUp(0))
            {
                IsTouching = false;
                int x, y;
                if (touchController.TouchedCellIndex(Input.mousePosition, out x, out y))
                {
                    if(itemController.IsUsePaint)
                    {
                        itemController.UsePaint(x, y);
                        return;
                    }
                    playController.ColorSet(x, y);
                }
            }
            else if (Time.time - touchDownTime >= DELAY_TILL_DRAG)
            {
                // The hold check comes before the distance check, so a swipe only pans if it
                // travels 30 px within the first 0.2 s.
                IsTouching = false;
                CurrentState = State.DragFill;
            }
            else if (Vector3.Distance(firstTouchPos, Input.mousePosition) >= MOVEMENT_AMOUNT_TO_CHANGE)
            {
                IsTouching = false;
                // Seeds the drag origin, so the first Move step pans by the motion since this
                // frame instead of since the press.
                zoomController.PrevMousePos = Input.mousePosition;
                CurrentState = State.Move;
            }
        }
    }
    private void DragFillUpdate()
    {
        // Paints every frame the pointer is held inside the field. ColorSet ignores cells that
        // already have the selected color, so dwelling on one cell changes nothing further.
        if (Input.GetMouseButton(0) && touchController.ContainsTouchField(Input.mousePosition))
        {
            int x, y;
            if (touchController.TouchedCellIndex(Input.mousePosition, out x, out y))
            {
                playController.ColorSet(x, y);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            CurrentState = State.None;
        }
        else if (Input.touchCount >= 2)
        {
            CurrentState = State.Zoom;
        }
    }

    private void MoveUpdate()
    {
        if (Input.GetMouseButtonUp(0))
        {
            CurrentState = State.None;
            touchDownTime = Time.time;
        }
        else if (Input.touchCount >= 2)
        {
            CurrentState = State.Zoom;
        }
        else
        {
            zoomController.Move();
        }
    }

    private void ZoomUpdate()
    {
        if (Input.touchCount >= 2)
        {
            zoomController.Zoom();
        }
        else
        {
            CurrentState = State.None;
            touchDownTime = Time.time;
        }
    }

    /// <summary>
    /// Sets whether the pointer is over the touch field, which decides whether new presses and
    /// pinches in None are accepted.
    /// </summary>
    public void SetTouchFieldPointerState(bool value)
    {
        isTouchFieldPointTouching = value;
    }
}

/*
 * Pans and pinch-zooms the target content inside this frame by setting the target's uniform
 * localScale and anchoredPosition. After each change, KeepInScrollArea pulls the content back so
 * it is centered when smaller than the frame and covers the frame edges when larger. OnZoom and
 * OnMove are then raised, and PlayController uses them to refresh numbers and fades. Drag and
 * pinch distances are multiplied by 1 / canvas scaleFactor to turn screen pixels into canvas
 * units.
 */
using System;
using UnityEngine;

public class ZoomController : MonoBehaviour
{
    [SerializeField]
    private Transform _target;
    
    /// <summary>
    /// minScale equals MinZoom; together with MaxZoom it bounds every zoom step. zoomPower turns
    /// pixels of finger spread into scale.
    /// </summary>
    private float minScale = 1f;
    private float moveSpeed = 1f;
    private float zoomPower = 0.01f;
    public float MaxZoom { get; set; } = 2;
    private float resolutionMoveRatio = 1f;

    public const float MinZoom = 1;
    public Transform Target { get { return _target; } }
    public RectTransform RectT { get { return this.transform as RectTransform; } }
    public RectTransform ContentRectT { get { return _target as RectTransform; } }
    /// <summary>
    /// Zoom is read from the x scale alone; the setter always writes x and y equally.
    /// </summary>
    public float CurrentZoom
    {
        get { return _target.localScale.x; }
        set { _target.localScale = new Vector3(value, value, 1f); }
    }
    public Vector2 MinMoveableArea { get; private set; }
    public Vector2 MaxMoveableArea { get; private set; }
    public Vector3 PrevMousePos { get; set; }
    public Action<float> OnZoom { get; set; }
    public Action OnMove { get; set; }

    private void Start()
    {
        KeepInScrollArea();
        // Example: with a canvas scaleFactor of 2, a 40-pixel finger drag moves the content 20
        // canvas units.
        resolutionMoveRatio = 1 / Target.GetComponentInParent<Canvas>().scaleFactor;
    }

    /// <summary>
    /// 두 손가락 멀티터치로 줌인/줌아웃
    /// </summary>
    public void Zoom()
    {
        Touch[] touches = Input.touches;
        // Expects at least two active touches; PlayInputController only calls this while
        // touchCount is 2 or more.
        Vector3 prevPos0 = touches[0].position - touches[0].deltaPosition;
        Vector3 prevPos1 = touches[1].position - touches[1].deltaPosition;
        // difference is positive when the fingers spread. Example: 300 to 310 apart adds
        // 10 * 0.01 = 0.1 before the resolution ratio.
        float distance = Vector2.Distance(touches[0].position, touches[1].position);
        float prevDistance = Vector2.Distance(prevPos0, prevPos1);
        float difference = distance - prevDistance;
        float zoomScale = Mathf.Clamp(_target.localScale.x + difference * zoomPower * resolutionMoveRatio, minScale, MaxZoom);
        float zoomDifference = zoomScale - CurrentZoom;
        // Shifts the content by minus the scale change times the pinch midpoint's local position,
        // so the point under the fingers stays about where it was. Example: a midpoint at local x
        // 100 with a zoom gain of 0.1 moves the content 10 units left.
        Vector2 touchMidPoint = touches[0].position + (touches[1].position - touches[0].position) / 2f;
        Vector2 pivotPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ContentRectT, touchMidPoint, null, out pivotPosition);
        Vector2 pivotPosToMove = -zoomDifference * pivotPosition;
        ContentRectT.anchoredPosition += pivotPosToMove;
        Zoom(zoomScale);
    }

    public void Zoom(float scale)
    {
        // Clamps again because callers such as PlayController pass a scale directly.
        scale = Mathf.Clamp(scale, minScale, MaxZoom);
        CurrentZoom = scale;
        KeepInScrollArea();
        OnZoom?.Invoke(CurrentZoom);
        OnMove?.Invoke();
    }

    public void Move()
    {
        // Moves the content by the pointer's motion since the previous call, then stores the
        // current position for the next frame.
        Vector3 position = -(PrevMousePos - Input.mousePosition) * resolutionMoveRatio * moveSpeed;
        Move(ContentRectT.anchoredPosition + (Vector2)position);
        PrevMousePos = Input.mousePosition;
    }

    public void Move(Vector2 position)
    {
        /// move
        ContentRectT.anchoredPosition = position;
        KeepInScrollArea();

        OnMove?.Invoke();
    }

    /// <summary>
    /// 움직이는 영역을 컨텐츠 화면 안으로 판정
    /// </summary>
    private void KeepInScrollArea()
    {
        // Assumes the content is centered on the frame's middle and has a center pivot. left is
        // the top-left corner and right the bottom-right corner of the scaled content, both taken
        // before any correction.
        float width = ContentRectT.rect.width * ContentRectT.localScale.x;
        float height = ContentRectT.rect.height * ContentRectT.localScale.y;
        float frameWidth = RectT.rect.width;
        float frameHeight = RectT.rect.height;
        Vector2 pos = ContentRectT.anchoredPosition;
        Vector3 left = new Vector2(pos.x - width / 2, pos.y + height / 2);
        Vector3 right = new Vector2(pos.x + width / 2, pos.y - height / 2);

        /// x : left, right
        if (width <= frameWidth) // 전체가 화면 안에 들어옴
        {
            ContentRectT.anchoredPosition = new Vector2(0, ContentRectT.anchoredPosition.y);
        }
        else // 전체가 화면 밖으로 나감
        {
            // A left edge inside the frame is pulled back to the frame's left edge. Example: a
            // 1000-wide frame and 1400-wide content at x 300 has left.x -400, so the content
            // shifts 100 to x 200.
            if (left.x > -frameWidth / 2)
            {
                float x = left.x + frameWidth / 2;
                ContentRectT.anchoredPosition = new Vector2(ContentRectT.anchoredPosition.x - x, ContentRectT.anchoredPosition.y);
            }
            // Likewise, a right edge inside the frame is pushed out to the frame's right edge.
            // Since the content is wider than the frame, at most one of the two sides can need
            // correcting.
            if (right.x < frameWidth / 2)
            {
                float x = frameWidth / 2 - right.x;
                ContentRectT.anchoredPosition = new Vector2(ContentRectT.anchoredPosition.x + x, ContentRectT.anchoredPosition.y);
            }
        }

        /// y : bottom, top
        if (height <= frameHeight)
        {
            // Content no taller than the frame is centered vertically; taller content gets the
            // same edge corrections as x, using the top (left.y) and bottom (right.y) edges.
            ContentRectT.anchoredPosition = new Vector2(ContentRectT.anchoredPosition.x, 0);
        }
        else
        {
            if (left.y < frameHeight / 2)
            {
                float y = left.y - frameHeight / 2;
                ContentRectT.anchoredPosition = new Vector2(ContentRectT.anchoredPosition.x, ContentRectT.anchoredPosition.y - y);
            }
            if (right.y > -frameHeight / 2)
            {
                float y = right.y + frameHeight / 2;
                ContentRectT.anchoredPosition = new Vector2(ContentRectT.anchoredPosition.x, ContentRectT.anchoredPosition.y - y);
            }
        }
    }
}

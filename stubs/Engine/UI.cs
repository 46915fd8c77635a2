// Stand-in for the Unity engine's UI: canvases, graphics that build their mesh through
// OnPopulateMesh (glyph quads for Text), buttons and toggles with their events. It draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent calls are the ones a scene wires in the editor: a target and a method name, kept by
    /// Instantiate and pointed at the clones. Runtime listeners are not copied.
    /// </summary>
    public abstract class UnityEventBase
    {
        private List<(Object, string, object[])> persistentCalls = new List<(Object, string, object[])>();

        public void AddPersistentListener(Object target, string methodName, params object[] args) => persistentCalls.Add((target, methodName, args));

        protected abstract void ClearListeners();

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.ClearListeners();
            copy.persistentCalls = persistentCalls.ConvertAll(c => (map.TryGetValue(c.Item1, out Object o) ? o : c.Item1, c.Item2, c.Item3));
            return copy;
        }

        protected void InvokePersistent(object eventArg)
        {
            foreach (var (target, methodName, args) in persistentCalls.ToArray())
            {
                object[] values = args.Length > 0 ? args : eventArg == null ? args : new[] { eventArg };
                var method = target.GetType().GetMethod(methodName, Array.ConvertAll(values, v => v.GetType()))
                    ?? target.GetType().GetMethod(methodName, Type.EmptyTypes);
                try
                {
                    method.Invoke(target, method.GetParameters().Length == 0 ? null : values);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Engine.Report(e.InnerException);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        protected override void ClearListeners() => listeners = new List<UnityAction>();

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        protected override void ClearListeners() => listeners = new List<UnityAction<T0>>();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => vertices.Count;

        public List<UIVertex> Vertices => vertices;

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex v) => vertices.Add(v);

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });

        public void AddTriangle(int idx0, int idx1, int idx2) => indices.AddRange(new[] { idx0, idx1, idx2 });

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];

        public void AddUIVertexQuad(UIVertex[] quad)
        {
            int start = vertices.Count;
            vertices.AddRange(quad);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
    }

    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// The vertices of the last rebuild, so what a graphic draws can be read back.
        /// </summary>
        public List<UIVertex> Mesh { get; private set; } = new List<UIVertex>();

        public virtual void SetAllDirty()
        {
            // The mesh is rebuilt at once on this call. Unity only marks the graphic dirty and
            // rebuilds it later in the frame, before drawing.
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            Mesh = vh.Vertices;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.AddUIVertexQuad(new[]
            {
                new UIVertex { position = new Vector3(r.xMin, r.yMax), color = color },
                new UIVertex { position = new Vector3(r.xMax, r.yMax), color = color },
                new UIVertex { position = new Vector3(r.xMax, r.yMin), color = color },
                new UIVertex { position = new Vector3(r.xMin, r.yMin), color = color }
            });
        }

        /// <summary>
        /// Image does not override this here, so SetNativeSize leaves an Image's size unchanged,
        /// whereas Unity's Image sizes itself to its sprite.
        /// </summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
        private float fill = 1f;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;

        public override void SetNativeSize()
        {
            if (texture != null)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;

        /// <summary>
        /// One glyph quad per character, left to right from the rect's top-left, top-left vertex first;
        /// with no font art, uv0.x holds the character's code.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            // Glyphs are fixed-width, at 0.6 of fontSize, on one line. horizontalOverflow,
            // verticalOverflow and font are ignored, so text never wraps or truncates. For
            // example, "Hi" at size 20 gives two 12-by-20 quads, whatever the rect's width.
            float width = fontSize * 0.6f;
            for (int i = 0; i < text.Length; i++)
            {
                float left = r.xMin + i * width;
                var uv = new Vector2(text[i], 0);
                vh.AddUIVertexQuad(new[]
                {
                    new UIVertex { position = new Vector3(left, r.yMax), color = color, uv0 = uv },
                    new UIVertex { position = new Vector3(left + width, r.yMax), color = color, uv0 = uv },
                    new UIVertex { position = new Vector3(left + width, r.yMax - fontSize), color = color, uv0 = uv },
                    new UIVertex { position = new Vector3(left, r.yMax - fontSize), color = color, uv0 = uv }
                });
            }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;

        /// <summary>
        /// Setting a different value fires onValueChanged, as a click does.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        private float current;

        public float value
        {
            get => current;
            // Setting value only clamps it and fires no event. Unity's Slider also has
            // onValueChanged, which fires when the value changes.
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    /// <summary>
    /// Vertical scrolling only: the content is anchored at the top of this viewport.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;

        private float Range => content.rect.height - rectTransformOf.rect.height;

        private RectTransform rectTransformOf => transform as RectTransform;

        public float verticalNormalizedPosition
        {
            get => Range <= 0 ? 1f : 1f - content.anchoredPosition.y / Range;
            set => content.anchoredPosition = new Vector2(content.anchoredPosition.x, Mathf.Max(0, Range) * (1f - value));
        }

        /// <summary>
        /// A drag over the view moves the content with the pointer, within its range.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            // The drag is clamped hard to the range. Unity's default elastic movement lets content
            // pass its bounds and spring back, and also adds inertia, which is absent here.
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, Mathf.Clamp(content.anchoredPosition.y + delta.y, 0, Mathf.Max(0, Range)));
        }
    }

    /// <summary>
    /// Lays its active children out in rows of constraintCount cells from its top, and fits its
    /// height to them, whenever a child is added or moved.
    /// </summary>
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 1;

        internal void Layout()
        {
            // This runs only from Attach and SetSiblingIndex. Activating or deactivating a child,
            // or changing cellSize, spacing or constraintCount, leaves the old positions until the
            // next such call. Columns are centred on the grid, not started from the upper left as
            // with Unity's default alignment. For example, with constraintCount 3, cells 100 wide
            // and spacing 0, the columns sit at x of -100, 0 and 100.
            var rt = (RectTransform)transform;
            int i = 0;
            foreach (Transform child in rt)
            {
                if (child is RectTransform c && child.gameObject.activeSelf && !child.destroyed)
                {
                    int column = i % constraintCount;
                    int row = i++ / constraintCount;
                    c.anchorMin = c.anchorMax = new Vector2(0.5f, 1f);
                    c.sizeDelta = cellSize;
                    c.anchoredPosition = new Vector2((column - (constraintCount - 1) / 2f) * (cellSize.x + spacing.x) + (c.pivot.x - 0.5f) * cellSize.x,
                        -row * (cellSize.y + spacing.y) - (1 - c.pivot.y) * cellSize.y);
                }
            }
            int rows = (i + constraintCount - 1) / constraintCount;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.Max(0, rows * (cellSize.y + spacing.y) - spacing.y));
        }
    }

    public class CanvasScaler : Behaviour
    {
        /// <summary>
        /// Both fields are only stored: nothing here reads them or sets Canvas.scaleFactor, as
        /// Unity's CanvasScaler does.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }
}

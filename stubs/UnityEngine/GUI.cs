// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event, GUIUtility, TextEditor).
// Nothing is drawn. Every control gets a rect (GUILayout places them in areas, groups and scroll views, sizing
// text at a fixed width per character); a button answers a click (down and up on it), a text field takes the
// keyboard focus on a click and edits with typed characters and Backspace; the Repaint pass records what is on
// the screen (EngineLoop.LastScreen).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only these five exist here; Unity's EventType also has Layout, MouseDrag, KeyUp and others,
    /// so code that tests for those never sees them.
    /// </summary>
    public enum EventType
    {
        MouseDown,
        MouseUp,
        KeyDown,
        ScrollWheel,
        Repaint
    }

    public class Event
    {
        public static Event current { get; internal set; }

        public EventType type;
        public Vector2 mousePosition;
        public KeyCode keyCode;
        public char character;
        public Vector2 delta;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;

        // 7 pixels a character and 16 a line at the default font size of 13.
        public Vector2 CalcSize(GUIContent content)
        {
            float scale = (fontSize > 0 ? fontSize : 13) / 13f;
            string[] lines = (content.text ?? string.Empty).Replace("\t", "    ").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * 7 * scale, lines.Length * 16 * scale);
        }

        public static implicit operator GUIStyle(string styleName)
        {
            // Only the name of the skin's window style finds a style here; any other name gives a
            // new default style with that name, whereas Unity looks the name up in the current
            // skin and logs an error when it is missing.
            return styleName == GUI.skin.window.name ? GUI.skin.window : new GUIStyle { name = styleName };
        }
    }

    public class GUISkin
    {
        public GUIStyle window = new GUIStyle { name = "window" };
    }

    public class GUILayoutOption
    {
        internal float? width;
        internal float? height;
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<Tuple<Type, int>, object> states = new Dictionary<Tuple<Type, int>, object>();

        public static int keyboardControl;
        public static int hotControl;

        public static object GetStateObject(Type t, int controlID)
        {
            Tuple<Type, int> key = Tuple.Create(t, controlID);
            object state;
            if (!states.TryGetValue(key, out state))
            {
                state = Activator.CreateInstance(t);
                TextEditor editor = state as TextEditor;
                if (editor != null)
                {
                    editor.controlID = controlID;
                }
                states[key] = state;
            }
            return state;
        }
    }

    public class TextEditor
    {
        internal int controlID;

        // The next typed character replaces the whole text.
        public void SelectAll()
        {
            GUI.selectAllControl = controlID;
        }
    }

    public static class GUI
    {
        public class Record
        {
            public string kind;
            public string text;
            public Rect rect;

            public override string ToString()
            {
                return kind + " \"" + (text ?? string.Empty).Replace("\n", "\\n").Replace("\t", "\\t") + "\" " + rect;
            }
        }

        private struct Clip
        {
            public Vector2 offset;
            public Rect rect;
        }

        private const float ScrollPixels = 20f;
        private static readonly Stack<Clip> clips = new Stack<Clip>();
        private static readonly Dictionary<string, int> controlNames = new Dictionary<string, int>();
        private static List<Record> record = new List<Record>();
        private static Event pass = new Event { type = EventType.Repaint };
        private static int owner;
        private static int sequence;
        private static string nextControlName;
        internal static int selectAllControl;

        public static int depth;
        public static Color contentColor = Color.white;
        public static GUISkin skin = new GUISkin();

        internal static void BeginPass(Event e)
        {
            pass = e;
            Event.current = e;
        }

        internal static void BeginOnGUI(MonoBehaviour behaviour)
        {
            owner = behaviour.GetInstanceID();
            sequence = 0;
            clips.Clear();
            GUILayout.Reset();
        }

        internal static void EndPass()
        {
            if (pass.type == EventType.MouseUp)
            {
                GUIUtility.hotControl = 0;
            }
        }

        internal static List<Record> TakeRecord()
        {
            List<Record> taken = record;
            record = new List<Record>();
            return taken;
        }

        internal static int NextControlID()
        {
            int id = owner * 4096 + ++sequence;
            if (nextControlName != null)
            {
                controlNames[nextControlName] = id;
                nextControlName = null;
            }
            return id;
        }

        private static Rect ClipRect
        {
            get { return clips.Count > 0 ? clips.Peek().rect : new Rect(0, 0, Screen.width, Screen.height); }
        }

        private static Rect ToScreen(Rect local)
        {
            Vector2 offset = clips.Count > 0 ? clips.Peek().offset : Vector2.zero;
            return new Rect(local.x + offset.x, local.y + offset.y, local.width, local.height);
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            float x = Math.Max(a.x, b.x);
            float y = Math.Max(a.y, b.y);
            return new Rect(x, y, Math.Min(a.x + a.width, b.x + b.width) - x, Math.Min(a.y + a.height, b.y + b.height) - y);
        }

        // The visible part of a control goes on the screen record of the Repaint pass.
        internal static void Show(string kind, string text, Rect screenRect)
        {
            Rect visible = Intersect(screenRect, ClipRect);
            if (pass.type == EventType.Repaint && visible.width > 0 && visible.height > 0)
            {
                record.Add(new Record { kind = kind, text = text, rect = visible });
            }
        }

        internal static bool MouseIn(Rect screenRect)
        {
            return ClipRect.Contains(pass.mousePosition) && screenRect.Contains(pass.mousePosition);
        }

        internal static bool DoButton(string kind, Rect screenRect, string text)
        {
            int id = NextControlID();
            Show(kind, text, screenRect);
            if (pass.type == EventType.MouseDown && GUIUtility.hotControl == 0 && MouseIn(screenRect))
            {
                GUIUtility.hotControl = id;
            }
            return pass.type == EventType.MouseUp && GUIUtility.hotControl == id && MouseIn(screenRect);
        }

        internal static string DoTextField(Rect screenRect, string text, int maxLength)
        {
            int id = NextControlID();
            Show("TextField", text, screenRect);
            if (pass.type == EventType.MouseDown && MouseIn(screenRect))
            {
                GUIUtility.keyboardControl = id;
            }
            else if (pass.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
            {
                bool replace = selectAllControl == id;
                // Only Backspace and typing at the end are handled, with no caret; Unity's text
                // field also has a movable caret, a selection and Delete.
                if (pass.keyCode == KeyCode.Backspace)
                {
                    text = replace ? string.Empty : text.Substring(0, Math.Max(0, text.Length - 1));
                    selectAllControl = 0;
                }
                else if (pass.character != '\0' && !char.IsControl(pass.character))
                {
                    text = (replace ? string.Empty : text) + pass.character;
                    selectAllControl = 0;
                    if (maxLength >= 0 && text.Length > maxLength)
                    {
                        text = text.Substring(0, maxLength);
                    }
                }
            }
            return text;
        }

        internal static Vector2 DoScrollView(Rect screenRect, Vector2 scrollPosition, float contentHeight, Vector2 contentOrigin)
        {
            if (pass.type == EventType.ScrollWheel && MouseIn(screenRect))
            {
                // Only the wheel scrolls, and only vertically; Unity's scroll views also have
                // scrollbars to drag and scroll sideways.
                scrollPosition.y += pass.delta.y * ScrollPixels;
            }
            scrollPosition.y = Math.Max(0, Math.Min(scrollPosition.y, contentHeight - screenRect.height));
            clips.Push(new Clip { rect = Intersect(screenRect, ClipRect), offset = new Vector2(contentOrigin.x - scrollPosition.x, contentOrigin.y - scrollPosition.y) });
            return scrollPosition;
        }

        internal static void EndClip()
        {
            clips.Pop();
        }

        public static void Label(Rect position, string text)
        {
            Show("Label", text, ToScreen(position));
        }

        /// <summary>
        /// The style is ignored here, as in the Box overload below; Unity draws the control with
        /// the given style.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            Show("Label", text, ToScreen(position));
        }

        public static void Box(Rect position, string text)
        {
            Show("Box", text, ToScreen(position));
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Show("Box", text, ToScreen(position));
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Show("Texture", image == null ? string.Empty : image.name, ToScreen(position));
        }

        public static bool Button(Rect position, string text)
        {
            return DoButton("Button", ToScreen(position), text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return DoButton("Toggle", ToScreen(position), text) ? !value : value;
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return DoTextField(ToScreen(position), text, maxLength);
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int rows = (texts.Length + xCount - 1) / xCount;
            float width = position.width / xCount;
            float height = position.height / Math.Max(rows, 1);
            for (int i = 0; i < texts.Length; i++)
            {
                Rect cell = new Rect(position.x + (i % xCount) * width, position.y + (i / xCount) * height, width - 4, height - 4);
                if (DoButton("Button", ToScreen(cell), texts[i]))
                {
                    selected = i;
                }
            }
            return selected;
        }

        /// <summary>
        /// alwaysShowHorizontal and alwaysShowVertical are ignored and no scrollbars are recorded;
        /// Unity shows the bars when these flags are set or the content is larger than the view.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            NextControlID();
            Rect screenRect = ToScreen(position);
            return DoScrollView(screenRect, scrollPosition, viewRect.height, new Vector2(screenRect.x - viewRect.x, screenRect.y - viewRect.y));
        }

        public static void EndScrollView()
        {
            EndClip();
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            int id;
            if (controlNames.TryGetValue(name, out id))
            {
                GUIUtility.keyboardControl = id;
            }
        }
    }

    public static class GUILayout
    {
        private class Group
        {
            public bool horizontal;
            public float x;
            public float y;
            public float width;
            public float cursor;
            public float extent;
            public int scrollID;
        }

        private const float Spacing = 4f;
        private const float LineHeight = 20f;
        private static readonly Stack<Group> groups = new Stack<Group>();
        private static readonly Dictionary<int, float> scrollContentHeights = new Dictionary<int, float>();

        internal static void Reset()
        {
            groups.Clear();
            groups.Push(new Group { width = Screen.width });
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { width = width };
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption { height = height };
        }

        // The next rect of the current group: a fixed size from the options, else the natural size, stretched
        // across a vertical group where the control stretches.
        private static Rect Place(float naturalWidth, float naturalHeight, bool stretch, GUILayoutOption[] options)
        {
            Group group = groups.Peek();
            float width = options.Select(o => o.width).LastOrDefault(w => w.HasValue) ?? (stretch && !group.horizontal ? group.width : naturalWidth);
            float height = options.Select(o => o.height).LastOrDefault(h => h.HasValue) ?? naturalHeight;
            Rect rect;
            if (group.horizontal)
            {
                rect = new Rect(group.x + group.cursor, group.y, width, height);
                group.cursor += width + Spacing;
                group.extent = Math.Max(group.extent, height);
            }
            else
            {
                rect = new Rect(group.x, group.y + group.cursor, width, height);
                group.cursor += height + Spacing;
                group.extent = Math.Max(group.extent, width);
            }
            return rect;
        }

        private static float TextWidth(string text)
        {
            return new GUIStyle().CalcSize(new GUIContent(text)).x;
        }

        public static void BeginArea(Rect screenRect, string text, GUIStyle style)
        {
            bool window = style == GUI.skin.window;
            if (window && !string.IsNullOrEmpty(text))
            {
                GUI.Show("Window", text, screenRect);
            }
            float padding = window ? 6 : 0;
            groups.Push(new Group { x = screenRect.x + padding, y = screenRect.y + (window ? 20 : 0), width = screenRect.width - 2 * padding });
        }

        public static void EndArea()
        {
            groups.Pop();
        }

        private static void BeginGroup(bool horizontal)
        {
            Group parent = groups.Peek();
            groups.Push(new Group
            {
                horizontal = horizontal,
                x = parent.horizontal ? parent.x + parent.cursor : parent.x,
                y = parent.horizontal ? parent.y : parent.y + parent.cursor,
                width = parent.horizontal ? parent.width - parent.cursor : parent.width
            });
        }

        private static void EndGroup()
        {
            Group group = groups.Pop();
            float length = Math.Max(0, group.cursor - Spacing);
            if (group.horizontal)
            {
                Place(length, group.extent, false, new GUILayoutOption[0]);
            }
            else
            {
                Place(group.extent, length, false, new GUILayoutOption[0]);
            }
        }

        /// <summary>
        /// The options are ignored here, as in BeginVertical; Unity sizes the group by them.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            BeginGroup(true);
        }

        public static void EndHorizontal()
        {
            EndGroup();
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
            BeginGroup(false);
        }

        public static void EndVertical()
        {
            EndGroup();
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            int id = GUI.NextControlID();
            Rect rect = Place(groups.Peek().width, 100, false, options);
            float contentHeight;
            // The height comes from EndScrollView of an earlier pass with the same control ID, so
            // on the first pass it is 0 and the scroll position is held at 0; Unity measures the
            // content in the Layout event of the same frame.
            scrollContentHeights.TryGetValue(id, out contentHeight);
            scrollPosition = GUI.DoScrollView(rect, scrollPosition, contentHeight, Vector2.zero);
            groups.Push(new Group { x = rect.x - scrollPosition.x, y = rect.y - scrollPosition.y, width = rect.width - 16, scrollID = id });
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            Group group = groups.Pop();
            scrollContentHeights[group.scrollID] = group.cursor;
            GUI.EndClip();
        }

        public static void Space(float pixels)
        {
            groups.Peek().cursor += pixels;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Show("Label", text, Place(TextWidth(text) + 4, LineHeight, true, options));
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
            GUI.Show("Box", text, Place(TextWidth(text) + 8, LineHeight, true, options));
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.DoButton("Button", Place(TextWidth(text) + 12, LineHeight, true, options), text);
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return GUI.DoButton("Toggle", Place(TextWidth(text) + 20, LineHeight, false, options), text) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.DoTextField(Place(Math.Max(TextWidth(text) + 8, 60), LineHeight, true, options), text, -1);
        }
    }
}

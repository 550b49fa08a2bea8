// Stand-in for the Unity engine's player loop: the part of Unity that runs the scripts frame by frame.
// The player (stubs/Player) builds the scene, feeds Input and calls RunFrame; tests may do the same.
// Per frame: Start for new scripts, the mouse messages (OnMouseOver/Exit/Down/Drag/Up), Update,
// InvokeRepeating calls that are due, OnGUI once per input event and once for Repaint, then the
// objects destroyed during the frame go. An exception from a script is printed and the frame goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class RepeatingInvoke
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public float due;
            public readonly float rate;

            public RepeatingInvoke(MonoBehaviour target, string method, float due, float rate)
            {
                this.target = target;
                this.method = method;
                this.due = due;
                this.rate = rate;
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<RepeatingInvoke> invokes = new List<RepeatingInvoke>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Object> destroyAtEndOfFrame = new List<Object>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static GameObject mouseOver;
        private static GameObject mouseDown;

        public static bool QuitRequested { get; internal set; }

        // What the last Repaint pass put on the screen.
        public static List<GUI.Record> LastScreen { get; private set; } = new List<GUI.Record>();

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        public static void RunFrame()
        {
            foreach (MonoBehaviour behaviour in Alive())
            {
                Start(behaviour);
            }
            MouseMessages();
            foreach (MonoBehaviour behaviour in Alive())
            {
                Start(behaviour);
                // Only Update is sent each frame; Unity also calls FixedUpdate and LateUpdate.
                SendMessage(behaviour, "Update");
            }
            foreach (RepeatingInvoke invoke in invokes.ToList())
            {
                while (!invoke.target.destroyed && invoke.due <= Time.time)
                {
                    invoke.due += Mathf.Max(invoke.rate, 1e-4f);
                    SendMessage(invoke.target, invoke.method);
                }
            }
            invokes.RemoveAll(i => i.target.destroyed);
            List<Event> events = Input.TakeEvents();
            // No Layout event goes first here; Unity calls OnGUI with a Layout event before each
            // other event.
            events.Add(new Event { type = EventType.Repaint, mousePosition = Input.GUIMousePosition });
            foreach (Event e in events)
            {
                GUI.BeginPass(e);
                foreach (MonoBehaviour behaviour in Alive())
                {
                    Start(behaviour);
                    GUI.BeginOnGUI(behaviour);
                    SendMessage(behaviour, "OnGUI");
                }
                GUI.EndPass();
            }
            LastScreen = GUI.TakeRecord();
            foreach (Object obj in destroyAtEndOfFrame.ToList())
            {
                DestroyNow(obj);
            }
            destroyAtEndOfFrame.Clear();
            Input.EndFrame();
            Time.time += Time.deltaTime;
        }

        // Quitting: every script gets OnDestroy, then PlayerPrefs are written.
        public static void Shutdown()
        {
            // Neither OnApplicationQuit nor OnDisable is sent first here, unlike Unity, where
            // quitting sends both before OnDestroy.
            foreach (GameObject obj in objects.ToList())
            {
                DestroyNow(obj);
            }
            PlayerPrefs.Save();
        }

        private static List<MonoBehaviour> Alive()
        {
            return behaviours.Where(b => !b.destroyed).ToList();
        }

        private static void Start(MonoBehaviour behaviour)
        {
            if (!behaviour.destroyed && started.Add(behaviour))
            {
                SendMessage(behaviour, "Start");
            }
        }

        // The object under the mouse (by Physics.Raycast from the main camera) gets the mouse messages.
        private static void MouseMessages()
        {
            GameObject hit = null;
            RaycastHit info;
            Camera camera = Camera.main;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out info))
            {
                hit = info.collider.gameObject;
            }
            if (mouseOver && mouseOver != hit)
            {
                SendToObject(mouseOver, "OnMouseExit");
            }
            mouseOver = hit;
            // No OnMouseEnter is sent when the mouse first comes over an object, unlike Unity,
            // which sends it before OnMouseOver.
            if (hit)
            {
                SendToObject(hit, "OnMouseOver");
            }
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = hit;
                if (hit)
                {
                    SendToObject(hit, "OnMouseDown");
                }
            }
            else if (mouseDown && Input.GetMouseButton(0))
            {
                SendToObject(mouseDown, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && mouseDown)
            {
                // OnMouseUpAsButton is never sent here; Unity sends it when the button is released
                // over the same collider it went down on.
                SendToObject(mouseDown, "OnMouseUp");
                mouseDown = null;
            }
        }

        private static void SendToObject(GameObject obj, string message)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.destroyed)
                {
                    SendMessage(behaviour, message);
                }
            }
        }

        // A message is the method of that name on the script's class or, failing that, its base classes.
        internal static void SendMessage(MonoBehaviour behaviour, string message)
        {
            if (behaviour.destroyed)
            {
                return;
            }
            Tuple<Type, string> key = Tuple.Create(behaviour.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.PrintException(e.InnerException);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj)
            {
                destroyAtEndOfFrame.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in gameObject.components.ToList())
                {
                    DestroyNow(c);
                }
                gameObject.transform.parent = null;
                gameObject.transform.destroyed = true;
                objects.Remove(gameObject);
            }
            else if (component is Transform)
            {
                // Destroying a Transform on its own is ignored silently here; Unity refuses it and
                // logs an error.
                return;
            }
            else if (component != null)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    SendMessage(behaviour, "OnDestroy");
                    behaviours.Remove(behaviour);
                    started.Remove(behaviour);
                }
                component.owner.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }
}

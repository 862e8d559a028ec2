// Stand-in for the Unity engine, which no registry serves: its player loop, as the host (the
// start and the tests) drives it. Scenes are registered by name and built in code, keys and clicks
// land in the next frame, and each frame records what the GUI draws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider, Collider)> _overlaps = new HashSet<(Collider, Collider)>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static IEnumerable<Component> Components
        {
            get { return Objects.SelectMany(o => o.Components); }
        }
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static List<Drawn> Drawing = new List<Drawn>();
        internal static string PendingLevel;
        internal static KeyCode Key;
        internal static string Clicked;
        private static KeyCode _nextKey;
        private static string _nextClick;

        /// <summary>
        /// Where sounds played, addresses opened and scenes loaded are printed.
        /// </summary>
        public static TextWriter Log = Console.Out;

        /// <summary>
        /// What the GUI drew in the last frame, in order.
        /// </summary>
        public static IReadOnlyList<Drawn> Screen { get; private set; } = new List<Drawn>();

        public static bool Quitting { get; set; }

        /// <summary>
        /// The build adds the scene's objects, as its scene file would.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>
        /// Takes the object and its children out of the scene, so that it serves only as a
        /// prefab for Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            Objects.Remove(gameObject);
            for (var i = 0; i < gameObject.transform.childCount; i++) {
                Prefab(gameObject.transform.GetChild(i).gameObject);
            }
            return gameObject;
        }

        public static void Press(KeyCode key)
        {
            _nextKey = key;
        }

        public static void Click(string text)
        {
            _nextClick = text;
        }

        /// <summary>
        /// Runs one frame: Start for each enabled behaviour that has not started, Update, the
        /// trigger checks, OnGUI, then the frame's destroys and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Key = _nextKey;
            Clicked = _nextClick;
            _nextKey = KeyCode.None;
            _nextClick = null;

            List<MonoBehaviour> toStart;
            while ((toStart = Behaviours().Where(b => !b.Started).ToList()).Count > 0) {
                foreach (var behaviour in toStart.Where(b => b.enabled)) {
                    behaviour.Started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.Started).ToList()) {
                if (behaviour.enabled) Send(behaviour, "Update");
            }
            CheckTriggers();
            DrawGUI();
            foreach (var obj in ToDestroy.ToList()) {
                Remove(obj);
            }
            ToDestroy.Clear();
            if (PendingLevel != null) Load();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Components.OfType<MonoBehaviour>().Where(b => b.enabled);
        }

        internal static void Send(Component component, string message, params object[] args)
        {
            var type = component.GetType();
            if (!Messages.TryGetValue((type, message), out var method)) {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                Messages[(type, message)] = method;
            }
            method?.Invoke(component, args);
        }

        /// <summary>
        /// When an enabled collider comes to overlap a trigger, OnTriggerEnter goes to the
        /// behaviours of both objects.
        /// </summary>
        private static void CheckTriggers()
        {
            var colliders = Components.OfType<Collider>().Where(c => c.Live).ToList();
            var overlaps = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger)) {
                foreach (var other in colliders) {
                    if (other.gameObject == trigger.gameObject || !trigger.Overlaps(other)) continue;
                    overlaps.Add((trigger, other));
                    if (_overlaps.Contains((trigger, other))) continue;
                    SendTriggerEnter(trigger, other);
                    SendTriggerEnter(other, trigger);
                }
            }
            _overlaps = overlaps;
        }

        private static void SendTriggerEnter(Collider to, Collider other)
        {
            foreach (var behaviour in to.gameObject.Components.OfType<MonoBehaviour>().Where(b => b.enabled)) {
                Send(behaviour, "OnTriggerEnter", other);
            }
        }

        private static void DrawGUI()
        {
            Drawing = new List<Drawn>();
            GUI.color = Color.white;
            foreach (var image in Components.OfType<GUITexture>().Where(t => t.enabled)) {
                GUI.Draw("image", image.pixelInset, null, GUI.ColorOf(image.texture));
            }
            foreach (var behaviour in Behaviours().Where(b => b.Started).ToList()) {
                if (behaviour.enabled) Send(behaviour, "OnGUI");
            }
            Screen = Drawing;
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject) {
                gameObject.transform.parent = null;
                while (gameObject.transform.childCount > 0) {
                    Remove(gameObject.transform.GetChild(0).gameObject);
                }
                foreach (var component in gameObject.Components) {
                    component.Destroyed = true;
                }
                Objects.Remove(gameObject);
            } else if (obj is Component component) {
                component.gameObject.Components.Remove(component);
            }
            obj.Destroyed = true;
        }

        private static void Load()
        {
            var name = PendingLevel;
            PendingLevel = null;
            foreach (var obj in Objects.ToList()) {
                Remove(obj);
            }
            _overlaps.Clear();
            Scenes[name]();
            Log.WriteLine("scene: " + name);
        }
    }
}

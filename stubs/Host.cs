// Stand-in for the Unity engine's player loop and scene loading, not the engine: the calls the host
// makes to lay out scenes, run frames and pass input, and the few engine classes those touch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static int _frame;

        /// <summary>
        /// The builder lays the scene out when SceneManager.LoadScene asks for it by name.
        /// </summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            SceneManager._builders[sceneName] = build;
        }

        /// <summary>
        /// One frame of dt seconds: Start once, Update, the coroutines, then a requested scene load.
        /// </summary>
        public static void Tick(float dt = 1f / 60f)
        {
            _frame++;
            Time.deltaTime = dt * Time.timeScale;
            var behaviours = ActiveComponents<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b._started))
            {
                behaviour._started = true;
                behaviour.Call("Start");
            }

            foreach (var behaviour in behaviours.Where(b => !b._destroyed && b.enabled))
            {
                behaviour.Call("Update");
            }

            foreach (var coroutine in _coroutines.ToList().Where(c => !c._done && c._frame < _frame))
            {
                if (!coroutine._owner || !coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine._done = true;
                    continue;
                }

                coroutine._wait -= Time.deltaTime;
                if (coroutine._wait <= 1e-4f)
                {
                    coroutine.Step();
                }
            }

            _coroutines.RemoveAll(c => c._done);
            SceneManager.LoadRequested();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (var i = 0; i < Math.Ceiling(seconds / dt - 1e-3); i++)
            {
                Tick(dt);
            }
        }

        /// <summary>
        /// Passes one input action to every PlayerInput whose input is active at this moment.
        /// </summary>
        public static void Input(string action, object value = null, bool performed = true)
        {
            foreach (var player in ActiveComponents<PlayerInput>().Where(p => p._inputActive).ToList())
            {
                player.Receive(action, new InputAction.CallbackContext(value, performed));
            }
        }

        /// <summary>
        /// A piece of ground: the plane through point with this normal, from minX to maxX.
        /// </summary>
        public static void AddGround(Vector3 point, Vector3 normal, float minX, float maxX, int layer = 0)
        {
            Physics._ground.Add(new Physics.Ground(point, normal.normalized, minX, maxX, layer));
        }

        public static GameObject Find(string name) => SceneManager.All().FirstOrDefault(go => go.name == name);

        /// <summary>
        /// Sets a field by name, private too, as the inspector does before the object first wakes.
        /// </summary>
        public static T SetField<T>(this T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static IEnumerable<T> ActiveComponents<T>()
        {
            return SceneManager.All().Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<T>());
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<GameObject> _roots = new List<GameObject>();
        internal static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        internal static bool _loading;
        private static string _requested;

        public static string LoadedScene { get; private set; }

        /// <summary>
        /// The load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            _requested = sceneName;
        }

        internal static List<GameObject> All()
        {
            return _roots.ToList().SelectMany(go => go.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToList();
        }

        /// <summary>
        /// Destroys the loaded scene, lays out the requested one, then awakens its active objects.
        /// </summary>
        internal static void LoadRequested()
        {
            if (_requested == null)
            {
                return;
            }

            LoadedScene = _requested;
            _requested = null;
            _roots.ToList().ForEach(Object.Destroy);
            Host._coroutines.Clear();
            Physics._ground.Clear();
            _loading = true;
            try
            {
                _builders[LoadedScene]();
            }
            finally
            {
                _loading = false;
            }

            foreach (var behaviour in All().SelectMany(go => go._components.OfType<MonoBehaviour>()).ToList())
            {
                behaviour.Wake();
            }
        }
    }
}

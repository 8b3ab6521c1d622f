// Stand-in for the Unity player loop, the only API here that is not the engine's: the host registers
// scenes by build index and name, loads one, presses keys and the mouse, and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int resumeFrame;
        }

        const float Gravity = -9.81f;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<SpriteRenderer, bool> visible = new Dictionary<SpriteRenderer, bool>();
        static int? sceneToLoad;
        static double time;
        static int frame;

        public static string ActiveScene { get; private set; }

        /// <summary>Live, active objects of the loaded scene, prefabs left out.</summary>
        public static IEnumerable<GameObject> Objects => all.Where(o => !o.destroyed && !o.root.prefab && o.activeInHierarchy);

        public static void AddScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        /// <summary>An object that lives outside the scene, to be instantiated: never updated, never found.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>Starts afresh: every object goes, kept ones too, and the scene is built at once.</summary>
        public static void Begin(int buildIndex)
        {
            foreach (var o in all.ToArray()) DestroyNow(o);
            routines.Clear();
            toDestroy.Clear();
            Tweener.KillAll();
            time = 0;
            frame = 0;
            sceneToLoad = buildIndex;
            LoadPendingScene();
        }

        public static void Press(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>A left click at a world point, as the main camera shows it.</summary>
        public static void Click(Vector2 worldPoint)
        {
            Camera camera = Camera.main;
            Vector3 c = camera.transform.position;
            Input.mousePosition = new Vector3((1 + (worldPoint.x - c.x) / camera.halfWidth) / 2 * Screen.width,
                (1 + (worldPoint.y - c.y) / camera.orthographicSize) / 2 * Screen.height, 0);
            Input.mouseDown = true;
        }

        /// <summary>Whether an AudioSource or a ParticleSystem plays.</summary>
        public static bool Playing(Component component) =>
            component is AudioSource source ? source.playing : ((ParticleSystem)component).playing;

        /// <summary>
        /// Unlike Unity, which calls Awake as an object is loaded or instantiated, the Host calls
        /// Awake and Start together at the next Step. Physics also runs once per Step with that
        /// Step's deltaTime, not at Unity's fixed timestep.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;

            var behaviours = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.awake))
            {
                b.awake = true;
                Call(b, "Awake");
            }
            foreach (var b in behaviours.Where(b => !b.started && b.enabled))
            {
                b.started = true;
                Call(b, "Start");
            }

            Physics(deltaTime);

            foreach (var b in behaviours.Where(b => b.started && b.enabled))
            {
                if (b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "Update");
            }

            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (frame >= r.resumeFrame && time >= r.resumeAt - 1e-6) Resume(r);
            }

            Tweener.StepAll(deltaTime);
            Visibility();

            foreach (var o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            LoadPendingScene();
            Input.keysDown.Clear();
            Input.mouseDown = false;
        }

        internal static void Register(GameObject o) => all.Add(o);

        internal static void LoadScene(int buildIndex) => sceneToLoad = buildIndex;

        internal static int SceneIndex(string name) => scenes.First(s => s.Value.name == name).Key;

        static void LoadPendingScene()
        {
            if (sceneToLoad is not int index) return;
            sceneToLoad = null;
            foreach (var o in all.Where(o => !o.root.keep).ToArray()) DestroyNow(o);
            routines.RemoveAll(r => r.owner.destroyed);
            contacts.Clear();
            visible.Clear();
            ActiveScene = scenes[index].name;
            scenes[index].build();
        }

        /// <summary>Calls a message by name, private ones too; an exception ends only that call.</summary>
        internal static void Call(MonoBehaviour target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void Send(GameObject target, string name, params object[] args)
        {
            if (!target.activeInHierarchy) return;
            foreach (var b in target.components.OfType<MonoBehaviour>().ToArray()) Call(b, name, args);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Resume(new Routine { owner = owner, steps = steps });
            return new Coroutine();
        }

        /// <summary>Runs a routine to its next yield: WaitForSeconds waits game time, anything else a frame.</summary>
        static void Resume(Routine r)
        {
            bool more;
            try
            {
                more = r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a routine here. A yielded Coroutine or any other yield
            // instruction resumes on the next frame, whereas Unity would wait for a nested
            // coroutine to finish.
            r.resumeAt = time + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            if (!routines.Contains(r)) routines.Add(r);
        }

        internal static void Destroy(Object o)
        {
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var g = (GameObject)o;
            foreach (var child in g.transform._children.ToArray()) DestroyNow(child.gameObject);
            g.transform._parent?._children.Remove(g.transform);
            foreach (var c in g.components) c.destroyed = true;
            g.destroyed = true;
            all.Remove(g);
        }

        /// <summary>
        /// Clones an object with its children and components, field by field. A field that points
        /// into the cloned hierarchy points into the clone; others stay as they are.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every field not marked NonSerialized is copied, private ones included,
                        // whereas Unity's Instantiate copies only serialized fields. A List of
                        // Object references stays shared and points at the originals; here only
                        // single references and arrays are remapped into the clone.
                        if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform._parent = parent;
            parent?._children.Add(clone.transform);
            foreach (var c in original.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform._children) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++) copy[i] = (Object)MapValue(copy[i], map);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Bodies move by their velocity and gravity. Box colliders that start to overlap get their
        /// messages; a body in a collider that has no body is pushed out along the shallower axis,
        /// and stops on that axis.
        /// </summary>
        static void Physics(float deltaTime)
        {
            foreach (var body in Objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.isKinematic))
            {
                body.linearVelocity = new Vector2(body.linearVelocity.x, body.linearVelocity.y + Gravity * body.gravityScale * deltaTime);
                body.transform.position = body.transform.position + (Vector3)(body.linearVelocity * deltaTime);
            }

            // Only BoxCollider2D takes part, measured from the transform's position by its size
            // alone, without the offset, scale or rotation that Unity applies. Only Enter messages
            // are sent, never Stay or Exit.
            var colliders = Objects.Select(o => o.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.GetComponent<Rigidbody2D>(), bodyB = b.GetComponent<Rigidbody2D>();
                    if (bodyA == null && bodyB == null) continue;
                    Vector2 d = b.transform.position - a.transform.position;
                    float overlapX = (a.size.x + b.size.x) / 2 - Math.Abs(d.x);
                    float overlapY = (a.size.y + b.size.y) / 2 - Math.Abs(d.y);
                    if (overlapX < -1e-4f || overlapY < -1e-4f) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) entered.Add((a, b));
                    if (a.isTrigger || b.isTrigger) continue;
                    if (bodyB == null && !bodyA.isKinematic) PushOut(bodyA, a.transform.position - b.transform.position, overlapX, overlapY);
                    if (bodyA == null && !bodyB.isKinematic) PushOut(bodyB, d, overlapX, overlapY);
                }
            }
            contacts = now;

            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
        }

        /// <summary>
        /// Away is the direction from the collider to the body. A body that comes to rest on top of
        /// the collider stops on both axes, as the ground's friction would stop it.
        /// </summary>
        static void PushOut(Rigidbody2D body, Vector2 away, float overlapX, float overlapY)
        {
            Vector2 v = body.linearVelocity;
            if (overlapX < overlapY)
            {
                body.transform.position = body.transform.position + new Vector3(Math.Max(overlapX, 0) * Math.Sign(away.x), 0, 0);
                body.linearVelocity = new Vector2(0, v.y);
            }
            else
            {
                body.transform.position = body.transform.position + new Vector3(0, Math.Max(overlapY, 0) * Math.Sign(away.y), 0);
                body.linearVelocity = new Vector2(away.y > 0 ? 0 : v.x, 0);
            }
        }

        /// <summary>OnBecameVisible and OnBecameInvisible as a sprite enters or leaves the main camera's view.</summary>
        static void Visibility()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            Vector3 c = camera.transform.position;
            foreach (var sprite in Objects.Select(o => o.GetComponent<SpriteRenderer>()).Where(s => s != null).ToList())
            {
                Vector3 p = sprite.transform.position;
                // Tests the sprite's position with a half-unit margin against the main camera
                // only, not the renderer's bounds against every camera as Unity does.
                bool inView = Math.Abs(p.x - c.x) <= camera.halfWidth + 0.5f && Math.Abs(p.y - c.y) <= camera.orthographicSize + 0.5f;
                visible.TryGetValue(sprite, out bool was);
                if (inView == was) continue;
                visible[sprite] = inView;
                Send(sprite.gameObject, inView ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}

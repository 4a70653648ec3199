// Stand-in for the Unity engine: the frame loop, coroutines, trigger physics, scene loading and a plain
// text renderer. A host registers how each scene is built, plays frames and prints what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;
using TMPro;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        internal static string pendingScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> coroutines = new List<Routine>();
        private static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public bool done;
        }

        public static void Frame()
        {
            Time.frameCount++;
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!behaviours[i].started && behaviours[i].gameObject.activeInHierarchy)
                {
                    behaviours[i].started = true;
                    Send(behaviours[i], "Start");
                }
            }
            StepPhysics();
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (behaviours[i].started && behaviours[i].gameObject.activeInHierarchy)
                {
                    Send(behaviours[i], "Update");
                }
            }
            for (int i = 0; i < coroutines.Count; i++)
            {
                Routine r = coroutines[i];
                r.done |= !r.owner.gameObject.activeInHierarchy;
                if (!r.done && r.frame < Time.frameCount && Ready(r.steps.Current))
                {
                    Advance(r);
                }
            }
            coroutines.RemoveAll(r => r.done);
            Time.time += Time.deltaTime;
            Input.EndFrame();
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
        }

        public static bool Click(string buttonName)
        {
            Button button = GameObject.Find(buttonName)?.GetComponent<Button>();
            button?.onClick();
            return button != null;
        }

        public static string Render()
        {
            StringBuilder screen = new StringBuilder();
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
            {
                float alpha = 1;
                for (Transform t = g.transform; t != null; t = t.parent)
                {
                    alpha *= t.GetComponent<CanvasGroup>()?.alpha ?? 1;
                }
                if (alpha <= 0)
                {
                    continue;
                }
                Vector3 p = g.transform.position;
                string place = $"{g.name} ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})" + (alpha < 1 ? $" alpha {alpha:0.##}" : "");
                foreach (Component c in g.components)
                {
                    string shown = c switch
                    {
                        TextMeshProUGUI text when !string.IsNullOrEmpty(text.text) => $"\"{text.text}\"",
                        Image image => $"image {image.sprite?.name ?? "none"} fill {image.fillAmount:0.##}",
                        SpriteRenderer sprite when sprite.sprite != null => $"sprite {sprite.sprite.name}" + (sprite.flipX ? " flipped" : ""),
                        Animator animator => $"animator {animator.state} {string.Join(" ", animator.parameters.Select(kv => $"{kv.Key}={kv.Value}"))}",
                        Camera => "camera",
                        _ => null
                    };
                    if (shown != null)
                    {
                        screen.AppendLine($"  {place}: {shown}");
                    }
                }
            }
            return screen.ToString();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine r = new Routine { owner = owner, steps = steps };
            Advance(r);
            if (!r.done)
            {
                coroutines.Add(r);
            }
        }

        private static void Advance(Routine r)
        {
            do
            {
                r.done = !r.steps.MoveNext();
            }
            while (!r.done && r.steps.Current is WaitUntil until && until.predicate());
            r.frame = Time.frameCount;
        }

        private static bool Ready(object wait)
        {
            switch (wait)
            {
                case WaitForSeconds seconds:
                    return Time.time >= seconds.end;
                case WaitUntil until:
                    return until.predicate();
                default:
                    return true;
            }
        }

        private static void StepPhysics()
        {
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            List<Component> active = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
            foreach (Rigidbody body in active.OfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.deltaTime;
                BoxCollider box = body.GetComponent<BoxCollider>();
                // Only boxes with a Rigidbody are tested against triggers, and no OnTriggerEnter
                // is ever sent: the first overlapping frame already gives OnTriggerStay, unlike
                // Unity, which sends OnTriggerEnter first.
                foreach (BoxCollider trigger in active.OfType<BoxCollider>().Where(t => t.isTrigger && box && box.Overlaps(t)))
                {
                    now.Add((box, trigger));
                    SendToAll(trigger, "OnTriggerStay", box);
                    SendToAll(box, "OnTriggerStay", trigger);
                }
            }
            foreach ((BoxCollider box, BoxCollider trigger) in touching.Where(pair => !now.Contains(pair)))
            {
                SendToAll(trigger, "OnTriggerExit", box);
                SendToAll(box, "OnTriggerExit", trigger);
            }
            touching = now;
        }

        private static void SendToAll(Component target, string message, Collider other)
        {
            foreach (MonoBehaviour b in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, other);
            }
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
        }

        private static void LoadPendingScene()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            touching.Clear();
            sceneName = pendingScene;
            pendingScene = null;
            scenes[sceneName]();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float end;

        public WaitForSeconds(float seconds)
        {
            end = Time.time + seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always 0.02 here, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get; private set; } = true;

        public static void Quit()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}

// Stand-in for the Unity engine: the sprite, animation, physics and UI components that the scripts use,
// holding their values for the frame loop and the text renderer. Sprites are blank placeholders with names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Camera : Component
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 apart = transform.position - other.transform.position;
            Vector3 reach = (size + other.size) * 0.5f;
            return Math.Abs(apart.x) < reach.x && Math.Abs(apart.y) < reach.y && Math.Abs(apart.z) < reach.z;
        }
    }

    public class Animator : Component
    {
        public Dictionary<string, string> controller = new Dictionary<string, string>();
        internal string state = "Idle";
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return parameters.TryGetValue(name, out object value) ? (int)value : 0;
        }

        public void SetTrigger(string name)
        {
            // Switches state at once by the controller table, and an unknown trigger changes
            // nothing; Unity instead sets a trigger parameter that its state machine acts on.
            state = controller.TryGetValue(name, out string next) ? next : state;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return name == state;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Component
    {
        public Action onClick;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        /// <summary>
        /// Fixed at 8 per line in this stub, while TextMesh Pro measures the laid-out text.
        /// </summary>
        public float preferredHeight => text.Split('\n').Length * 8f;
    }
}

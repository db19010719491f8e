// Stand-in of Unity's scene objects: not the engine. Objects live in one scene, without a hierarchy.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool Destroyed;

        // A GameObject leaves the scene; a component leaves its GameObject.
        public static void Destroy(Object obj)
        {
            // Takes effect at once here; Unity destroys the object after the current update loop.
            obj.Destroyed = true;
            if (obj is GameObject go) Engine.Scene.Remove(go);
            else if (obj is Component c) c.gameObject.Components.Remove(c);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new();
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            Components.Add(c);
            if (activeSelf && c is MonoBehaviour b) b.Wake();
            return c;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity.
            activeSelf = value;
            if (value) foreach (var b in Components.OfType<MonoBehaviour>().ToList()) b.Wake();
        }

        public static GameObject Find(string name) => Engine.Scene.FirstOrDefault(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal bool Alive => !Destroyed && !gameObject.Destroyed && gameObject.activeSelf;
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken, Started;

        internal void Wake()
        {
            if (Awoken) return;
            Awoken = true;
            Engine.Send(this, "Awake");
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        public void Invoke(string methodName, float time) => Engine.Schedule(this, null, methodName, time);
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }
}

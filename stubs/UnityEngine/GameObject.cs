// Stand-in for the Unity engine: GameObject, Component, Transform and MonoBehaviour with coroutines. It makes no
// picture and no sound.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool asset;
        internal bool kept;
        readonly Transform ownTransform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            if (register) Engine.Adopt(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && (ownTransform.parentTransform is null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        /// <summary>Deactivating stops every coroutine on this object and its children.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was && !activeInHierarchy) Engine.StopCoroutinesIn(this);
            if (!was && activeInHierarchy) Engine.AwakeIn(this);
        }

        /// <summary>The first component assignable to T.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T found) return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component made = (Component)Activator.CreateInstance(componentType, true);
            made.owner = this;
            Engine.FillSerialized(made);
            components.Add(made);
            if (!asset) Engine.AddBehaviour(made as MonoBehaviour);
            return made;
        }

        /// <summary>Active objects only.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag that is not found gives null in this stub, unlike Unity, which throws for a
            // tag that is not defined in the project.
            foreach (GameObject go in Engine.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field that the engine stub never reads, so setting it to false does not
        /// stop Start or Update here, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    /// <summary>Position is the parent's position plus localPosition; rotation and scale do not pass down.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (!(parentTransform is null)) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null))
            {
                newParent.children.Add(this);
                if (newParent.gameObject.asset) Engine.MakeAsset(gameObject);
            }
            position = world;
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rotation = newRotation;
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string childName)
        {
            // A path such as "a/b" finds nothing here, while Unity walks each name in it down the
            // hierarchy.
            foreach (Transform child in children)
                if (!child.destroyed && child.name == childName) return child;
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return children.FindAll(c => !c.destroyed).GetEnumerator();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int startFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine at once up to its first yield, then once a frame after the Updates.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutinesOf(this);
        }
    }
}

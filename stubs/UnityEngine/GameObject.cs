// Stand-in for the Unity engine's GameObject, not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform objectTransform;

        public GameObject(string name)
        {
            this.name = name;
            objectTransform = new Transform();
            objectTransform.gameObject = this;
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return objectTransform; }
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelf = value;
            if (before != activeInHierarchy)
            {
                Engine.HierarchyChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Activate(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the named method, of any visibility, on each component that has it.
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Call(component, methodName);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine), not the real engine: scene objects, components and
// their messages run in a console process, with no rendering, physics or audio.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Clones a prefab GameObject with copies of its components under the parent, and activates it.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.SetActive(false);
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.localEulerAngles = source.transform.localEulerAngles;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                clone.Attach(component.CloneFor(clone));
            }
            clone.SetActive(true);
            return clone;
        }

        // A live component of type T on an active GameObject, else null.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in new List<GameObject>(Engine.objects))
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in gameObject.components)
                {
                    if (component is T found)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}

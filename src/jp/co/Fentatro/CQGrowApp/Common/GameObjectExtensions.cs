/*
 * Helper extensions for GameObject and scene searches: filtering child components, collecting
 * every scene component that implements an interface, and setting a layer down a hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    public static class GameObjectExtensions
    {
        public static T[] GetComponentsInChildrenWithoutSelf<T>(this GameObject self)
            where T : Component
        {
            // GetComponentsInChildren includes the object's own components, so those are filtered
            // out.
            return self.GetComponentsInChildren<T>()
                .Where(c => self != c.gameObject).ToArray();
        }

        public static List<T> FindObjectsOfInterface<T>() where T : class
        {
            List<T> items = new List<T>();
            // Searches the whole loaded scene, not this object, so the cost grows with the number
            // of components.
            Component[] allSceneComponents = GameObject.FindObjectsOfType(typeof(Component)) as Component[];
            foreach(Component component in allSceneComponents)
            {
                if(component is T)
                {
                    items.Add(component as T);
                }
            }

            return items;
        }

        public static void SetLayer(this GameObject self, int layer, bool includeChildren)
        {
            self.layer = layer;
            if (includeChildren)
            {
                foreach (Transform child in self.transform)
                {
                    // Recursion reaches every depth. The foreach over a Transform visits direct
                    // children only.
                    child.gameObject.SetLayer(layer, true);
                }
            }
        }
    }
}

// Stands in for Prime31's helpers: Action.fire raises an event that may have no listener, and
// Utils.logObject prints an object (a list item by item).
using System;
using System.Collections;
using UnityEngine;

namespace Prime31
{
    public static class ActionExtensions
    {
        public static void fire(this Action handler)
        {
            if (handler != null)
                handler();
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            if (obj is IEnumerable items && !(obj is string))
            {
                foreach (object item in items)
                    Debug.Log(item);
            }
            else
            {
                Debug.Log(obj);
            }
        }
    }
}

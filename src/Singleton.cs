/*
 * Gives lazy global access to a scene object of type T: it is found on first use and then cached,
 * and if none is found the search runs again on the next call.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (null == instance)
                instance = FindObjectOfType(typeof(T)) as T;
            return instance;
        }
    }
}

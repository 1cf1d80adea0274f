using UnityEngine;

/// <summary>
/// Base of every manager and state: Instance is the live T in the scene, kept until it is destroyed,
/// and null when there is none.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}

using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the scene's T, found once and cached; a destroyed one counts as
/// null, so the next scene finds its own, and a scene without one gets it on a new GameObject.
/// </summary>
public class HESingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return m_Instance;
        }
    }

    protected void OnEnable()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
    }
}

/*
 * Generic base keeping one static instance per T. SetSingleton() stores this object's T only if
 * none is set yet, SetSingleton(T) always overwrites, and Get returns null until either has run.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T m_instance;

    protected void SetSingleton()
    {
        if( m_instance == null )
        {
            m_instance = gameObject.GetComponent<T>();
        }
    }

    protected void SetSingleton(T instance)
    {
        m_instance = instance;
    }

    public static T Get
    {
        get
        {
            return m_instance;
        }
    }

    public static bool GetValid()
    {
        return m_instance != null;
    }
}

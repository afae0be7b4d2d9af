/*
 * Lazy singleton base: Get returns the stored instance, or else the first T found in the scene, or
 * else a T added to a new GameObject named after the type. GetValid only checks the stored field
 * and never triggers that lookup.
 */
using UnityEngine;

public class SingletonAuto<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T m_instance;

    protected void SetSingleton()
    {
        if( m_instance == null )
        {
            m_instance = gameObject.GetComponent<T>();
        }
    }

    public static T Get
    {
        get
        {
            if( m_instance == null )
            {
                m_instance = (T) FindObjectOfType(typeof(T));
                if( m_instance == null )
                {
                    var singleton = new GameObject();
                    singleton.name = typeof(T).ToString();
                    m_instance = (T) singleton.AddComponent(typeof(T));
                }
            }

            return m_instance;
        }
    }

    public static bool GetValid()
    {
        return m_instance != null;
    }

}

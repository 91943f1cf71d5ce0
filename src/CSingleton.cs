/*
 * Gives lazily created shared instances. CSingleton builds a plain class with new on first access.
 * CSingletonMono finds a Unity component in the loaded scene and caches it in a static field.
 */
using UnityEngine;

public class CSingleton<T> where T : new()
{
    static T instance;

    CSingleton() {	}

    public static T Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new T();
            }
           return   instance;
        }
    }
}

public class CSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    //전역 매니저로 관리되는것을 찾을때
    public static T Instance
    {
        get
        {
            // Unity's equality treats a destroyed component as null, so it is looked up again.
            if( instance == null )
            {
                instance = (T)FindObjectOfType( typeof(T) );
            }

            return instance;
        }
    }

    //신이 바귀는 게임에서 새로만들어서 리턴하는경우
    public static T newInstance
    {
        get
        {
            if( instance == null )
            {
                instance = (T)FindObjectOfType( typeof(T) );

                // Creates a GameObject named after the type and adds the component when the scene
                // has none.
                if( instance == null )
                {
                    GameObject clone = new GameObject(typeof(T).Name);
                    instance = (T)clone.AddComponent(typeof(T));
                }
            }

            return instance;
        }
    }
}

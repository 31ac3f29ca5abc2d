using UnityEngine;

namespace WelbeVel
{
  /// <summary>
  /// A manager that lives once: the first one is kept across scene loads, and a later duplicate,
  /// made when its scene loads again, destroys itself.
  /// </summary>
  public class Singleton<T> : MonoBehaviour where T : Singleton<T>
  {
    private static T _instance;

    /// <summary>
    /// The live one; before its Awake has run it is looked up in the scene.
    /// </summary>
    public static T instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = FindObjectOfType<T>();
        }

        return _instance;
      }
    }

    protected virtual void Awake()
    {
      if (instance != this)
      {
        Destroy(gameObject);
        return;
      }

      DontDestroyOnLoad(gameObject);
    }
  }
}

/*
 * Generic base that stores a derived component in a static field during Awake. With isPersistant
 * set, the first copy is kept across scene loads and later copies destroy their own GameObject;
 * otherwise each new Awake overwrites instance. Derived classes that override Awake must call
 * base.Awake for instance to be set.
 */
using UnityEngine;

public class Singleton<Instance> : MonoBehaviour where Instance : Singleton<Instance>
{
	public static Instance instance;
	public bool isPersistant;

    public virtual void Awake()
    {
        if (isPersistant)
        {
			if(!instance)
			{
				instance = this as Instance;
			}
			else
			{
				DestroyObject(gameObject);
			}

			DontDestroyOnLoad(gameObject);
        }
        else
        {
            instance = this as Instance;
        }
    }
}

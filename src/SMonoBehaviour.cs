/*
 * The first instance of T to wake becomes the static instance and survives scene loads; any later
 * one destroys its own GameObject.
 */
using UnityEngine;

/// <summary>
/// シングルトンの基底クラス.
/// </summary>
public class SMonoBehaviour<T> : MonoBehaviour where T : SMonoBehaviour<T>
{
    public static T instance;

    protected virtual void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);//インスタンスがあったら自分をDestroy
            return;
        }
        instance = (T)this;
        DontDestroyOnLoad(this.gameObject);
    }
}

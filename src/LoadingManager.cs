using UnityEngine;

/// <summary>
/// Tells whether a server request is out; CommunicationManager marks it.
/// </summary>
public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
{
    private bool loading = false;

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void SetLoading(bool is_loading)
    {
        loading = is_loading;
    }

    public bool IsLoading()
    {
        return loading;
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingHandle : MonoBehaviour
{
    public static LoadingHandle loadingHandle;
    public GameObject objLoading;

    private void Awake()
    {
        // Made as SoundController is: the first instance is kept across scene loads.
        if (loadingHandle == null)
        {
            loadingHandle = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void LoadingScene(string nameScene)
    {
        objLoading.SetActive(true);
        SceneManager.LoadSceneAsync(nameScene);
    }

    /// <summary>
    /// Each level calls this in its Start to hide the loading screen.
    /// </summary>
    public void SetActiveLoading()
    {
        objLoading.SetActive(false);
    }
}

/*
 * Loads a scene by build index asynchronously after a 0.6 s pause; when openOnStart is set, it
 * loads scene 1 as soon as the object starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenControlller : MonoBehaviour
{

    private SavingScript savingScript;

    AsyncOperation async;

    public bool openOnStart;

    #region Instance
    static LoadingScreenControlller instance = null;

    public static LoadingScreenControlller Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    void Awake()
    {
        savingScript = FindObjectOfType<SavingScript>();

        instance = this;
    }

    void Start()
    {
        if (openOnStart)
        {
            StartLoading(1, false);
        }
    }

    /// <summary>
    /// Each call starts its own coroutine, so two calls within 0.6 s start two loads.
    /// </summary>
    public void StartLoading(int sceneNumber, bool flag)
    {
        StartCoroutine(LoadLevel(sceneNumber));
    }

    IEnumerator LoadLevel(int sceneNumber)
    {
        yield return new WaitForSeconds(0.6f);

        async = SceneManager.LoadSceneAsync(sceneNumber);

        yield return async;
    }
}

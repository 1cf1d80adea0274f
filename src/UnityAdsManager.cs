/*
 * Start initializes the ad service with the serialized gameId, and ShowAd passes handleShowResult
 * to Advertisement.Show, which picks one of the two callbacks. Callers set those callbacks
 * beforehand, and nothing clears them after a result.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows a video ad; successCallback runs when it was watched to the end, failureCallback otherwise.
/// </summary>
public class UnityAdsManager : SingletonMonoBehaviour<UnityAdsManager>
{
    [SerializeField]
    private string gameId = string.Empty;

    public Action successCallback;

    public Action failureCallback;

    public void Awake()
    {
        // A second copy destroys itself, so Instance stays the first one.
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Advertisement.Initialize(gameId);
    }

    public void ShowAd()
    {
        var options = new ShowOptions();
        options.resultCallback = handleShowResult;
        Advertisement.Show(options);
    }

    private void handleShowResult(ShowResult result)
    {
        // Skipped and Failed both go to failureCallback, and a callback left null is not run.
        if (result == ShowResult.Finished)
        {
            if (successCallback != null)
            {
                successCallback();
            }
        }
        else if (failureCallback != null)
        {
            failureCallback();
        }
    }
}

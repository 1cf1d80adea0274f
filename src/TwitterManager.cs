using System;
using UnityEngine;

/// <summary>
/// Posts for the player and reads the player's posts through the social network's plug-in.
/// </summary>
public class TwitterManager : SingletonMonoBehaviour<TwitterManager>
{
    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void PostTweet(string text, Action<Twitter.PostTweetResponse> callback)
    {
        Twitter.API.PostTweet(text, callback);
    }

    public void GetMyTweetList(Action<Twitter.StatusesHomeTimelineResponse> callback)
    {
        Twitter.API.GetHomeTimeline(callback);
    }
}

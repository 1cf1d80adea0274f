// Stand-in for the social network's plug-in and service: the player's posts are kept in memory; a post
// adds one, and the timeline lists them, newest first.
using System;
using System.Collections.Generic;

namespace Twitter
{
    public class Tweet
    {
        public string text;
    }

    public class PostTweetResponse
    {
    }

    public class StatusesHomeTimelineResponse
    {
        public Tweet[] items;
    }

    public static class API
    {
        static List<Tweet> timeline = new List<Tweet>();

        public static void PostTweet(string text, Action<PostTweetResponse> callback)
        {
            var tweet = new Tweet();
            tweet.text = text;
            timeline.Insert(0, tweet);
            if (callback != null) callback(new PostTweetResponse());
        }

        public static void GetHomeTimeline(Action<StatusesHomeTimelineResponse> callback)
        {
            var response = new StatusesHomeTimelineResponse();
            response.items = timeline.ToArray();
            callback(response);
        }
    }
}

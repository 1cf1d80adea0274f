using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a named clip on its Animation and reports back once the clip has stopped.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationEntity : MonoBehaviour
{
    public delegate void OnAnimationFinishDelegate(AnimationEntity animation_entity);

    /// <summary>
    /// With is_force false a clip that is already playing goes on rather than starting over.
    /// </summary>
    public void Play(string animation_name, OnAnimationFinishDelegate on_finish, bool is_force)
    {
        var animation = GetComponent<Animation>();
        if (is_force || !animation.IsPlaying(animation_name))
        {
            animation.Play(animation_name);
        }
        StartCoroutine(waitFinish(animation, on_finish));
    }

    private IEnumerator waitFinish(Animation animation, OnAnimationFinishDelegate on_finish)
    {
        while (animation.isPlaying)
        {
            yield return null;
        }
        if (on_finish != null)
        {
            on_finish(this);
        }
    }
}

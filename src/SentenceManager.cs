using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the pet's post from the words it learned in the device's region: a noun, a verb and an
/// adjective, each taken at random from those it knows.
/// </summary>
public class SentenceManager : SingletonMonoBehaviour<SentenceManager>
{
    private static readonly UserCharacterWordModelManager.Hinshi[] sentenceHinshis = {
        UserCharacterWordModelManager.Hinshi.Noun,
        UserCharacterWordModelManager.Hinshi.Verb,
        UserCharacterWordModelManager.Hinshi.Adjective
    };

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Null when the character knows no word of these classes.
    /// </summary>
    public string GetTweetMessage(int character_id)
    {
        var words = new List<string>();
        foreach (var hinshi in sentenceHinshis)
        {
            var items = new List<UserCharacterWordModel>(SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.GetByCharacterIdAndHinshi(character_id, (int)hinshi).Values);
            if (items.Count > 0)
            {
                words.Add(items[Random.Range(0, items.Count)].word);
            }
        }
        if (words.Count == 0)
        {
            return null;
        }
        return string.Join(" ", words);
    }
}

using UnityEngine;

/// <summary>
/// Sits on a character prefab; the home screen hands it the camera and the character's id.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public Camera CharacterCamera;
    public int CharacterId;
}

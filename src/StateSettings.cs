using UnityEngine;

/// <summary>
/// The settings screen.
/// </summary>
public class StateSettings : SingletonMonoBehaviour<StateSettings>
{
}

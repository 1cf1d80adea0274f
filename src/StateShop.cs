using UnityEngine;

/// <summary>
/// The shop screen; OnPress is set while a purchase is open.
/// </summary>
public class StateShop : SingletonMonoBehaviour<StateShop>
{
    public bool OnPress = false;
}

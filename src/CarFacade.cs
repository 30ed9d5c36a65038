using UnityEngine;

/// <summary>
/// The two looks of a car in the selection: locked and unlocked.
/// </summary>
[System.Serializable]
public class CarFacade
{
    public Sprite locked;

    public Sprite unlocked;
}

/*
 * String constants for tag lookups; each must match a project tag exactly.
 */
using UnityEngine;

public class Tags : MonoBehaviour {
    /// <summary>
    /// ManagerBase.Awake searches for this tag to find the session object.
    /// </summary>
    public const string gameSession = "GameSession";
    public const string menuManager = "MenuManager";
    public const string assetsMule = "AssetsMule";
    public const string gameManager = "GameManager";
    public const string gameHUD = "GameHUD";
    public const string wheelKnob = "WheelKnob";
}

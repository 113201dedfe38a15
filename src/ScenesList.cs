/*
 * Integer identifiers for the loading, menu and slots scenes.
 */
using UnityEngine;

public class ScenesList : MonoBehaviour {
    public const int loadingScreen = 0;
    public const int menuScreen = 1;
    public const int slotsScreen = 2;
}

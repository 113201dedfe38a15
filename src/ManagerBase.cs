/*
 * Base for scene managers: Awake unpauses audio at full volume, stops the screen from sleeping,
 * and finds the object tagged as the game session, instantiating sessionTemplate only when none is
 * found. It then caches that object's session, player, purchase, ads and Fb components for
 * subclasses. Start fades the view in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerBase : MonoBehaviour {
    public GameObject sessionTemplate;

    protected GameSession gameSession;
    protected PlayerData playerData;
    protected IAPManager iapManager;
    protected AdsManager adsManager;
    protected FbManager fbManager;

    /// <summary>
    /// Subclasses overriding this must call base.Awake, or the cached fields stay null.
    /// </summary>
    protected virtual void Awake() {
        AudioListener.pause = false;
        AudioListener.volume = 1;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // A new session is created only when this lookup finds nothing.
        GameObject gameSessionObj = GameObject.FindGameObjectWithTag(Tags.gameSession);

        if (gameSessionObj == null) {
            gameSessionObj = (GameObject)Instantiate(sessionTemplate, Vector3.zero, Quaternion.identity);
        }

        gameSession = gameSessionObj.GetComponent<GameSession>();
        playerData = gameSessionObj.GetComponent<PlayerData>();
        iapManager = gameSessionObj.GetComponent<IAPManager>();
        adsManager = gameSessionObj.GetComponent<AdsManager>();
        fbManager = gameSessionObj.GetComponent<FbManager>();
    }

    protected virtual void Start() {
        CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f, () => {  });
    }
}

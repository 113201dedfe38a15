/*
 * Frees memory one second after start, then, for the slots scene, loads level-specific sprites
 * into a copy of an object that survives scene changes, and finally loads the next scene
 * asynchronously, activating it and fading once loading finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingScreenManager : ManagerBase {

    public AssetsMule assetsMule;

    private void Start() {
        base.Start();

        // Memory clean up and free some room for the next scene
        Invoke("CleanData", 1.0f);
    }

    private void CleanData() {
        StartCoroutine(UnloadPreviousAssets());
    }

    IEnumerator UnloadPreviousAssets() {
        AsyncOperation op = Resources.UnloadUnusedAssets();

        while (!op.isDone) {
            yield return null;
        }

        // Wait one more frame before continuing
        yield return null;

        if (gameSession.NextScene == ScenesList.slotsScreen) {
            LoadMachineAssets();
        }
        else {
            StartLoadingNextScreen();
        }
    }

    private void LoadMachineAssets() {
        AssetsMule assets = Instantiate<AssetsMule>(assetsMule);
        // Keeps the copy alive across the scene load so the next scene can read these sprites.
        DontDestroyOnLoad(assets.gameObject);

        // For example, SlotLvl 3 reads from "Lvl3/bg", "Lvl3/frame" and "Lvl3/symbols".
        string folder = "Lvl" + gameSession.SlotLvl;

        assets.bG = Resources.Load<Sprite>(folder + "/bg");
        assets.frame = Resources.Load<Sprite>(folder + "/frame");
        assets.symbols = Resources.LoadAll<Sprite>(folder + "/symbols");

        StartCoroutine(LoadScene());
    }

    private void StartLoadingNextScreen() {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene() {
        AsyncOperation op = SceneManager.LoadSceneAsync(gameSession.NextScene);
        op.allowSceneActivation = false;

        // With activation held back, Unity stops progress at 0.9, so this loop ends when loading
        // is complete but the scene is not yet active.
        while (op.progress < 0.9f) {
            yield return null;
        }

        op.allowSceneActivation = true;

        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.4f);
    }
}

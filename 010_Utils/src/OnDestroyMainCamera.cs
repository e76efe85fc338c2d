/*
 * Keeps its object alive across scene loads, then destroys it on the first frame in which the
 * loaded scene is named LoadingScreen.
 */
using UnityEngine;

public class OnDestroyMainCamera : MonoBehaviour {

    string scene;

    void Start() {

        DontDestroyOnLoad(transform.gameObject);
    }
    void Update() {
        scene = GetCurrentSceneName();
        if (scene == "LoadingScreen") { Destroy(transform.gameObject); };

    }
    string GetCurrentSceneName() {
        string name = Application.loadedLevelName;
        return name;
    }
}

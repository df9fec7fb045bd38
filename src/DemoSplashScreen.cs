/*
 * Shows a full-screen image that fades in after a mouse click, starts loading the "Start" scene
 * asynchronously, then fades back out and destroys its canvas once that scene is loaded. Start
 * keeps the parent canvas alive across the scene change and subscribes to sceneLoaded. The handler
 * removes the canvas's other children and, after a short wait, sets ToDestroy so that Update
 * switches from the fade-in branch to the fade-out branch. Both fades share timeElapsed, which is
 * reset between them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using Vuforia;
using UnityEngine.Events;
using UnityEngine.Networking;

public class DemoSplashScreen : MonoBehaviour
{
    bool clicked;
    bool loading;
    Image imageForeground;
    bool ToDestroy;
    float timeElapsed = 0;
    Color Transparent = new Color(1, 1, 1, 0);
    //! Delay To transition
    public float DelayTransition = 0.1f;

    void Start()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        imageForeground = GetComponent<Image>();

        DontDestroyOnLoad(gameObject.GetComponentInParent<Canvas>().gameObject);
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        GameObject g = gameObject.GetComponentInParent<Canvas>().gameObject;
        foreach (Transform t in g.transform)
        {
            if (t.gameObject != gameObject)
            {
                Destroy(t.gameObject);
            }
        }

        StartCoroutine(WaitToShow());
        // Unsubscribing here means the cleanup and fade-out run for the first scene load only.
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    IEnumerator WaitToShow()
    {
        yield return new WaitForSeconds(0.2f);
        ToDestroy = true;
        timeElapsed = 0;
    }


    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            loading = true;
        }
        if (loading && !ToDestroy)
        {
            timeElapsed += Time.deltaTime;
            // Color.Lerp clamps t, so with DelayTransition 0.1 and 0.05 s elapsed the alpha is
            // 0.5, and after 0.1 s it stays opaque.
            imageForeground.color = Color.Lerp(Transparent, Color.white, timeElapsed / DelayTransition);
            if (timeElapsed >= DelayTransition)
            {
                LoadNextScene();
            }
        }

        if (ToDestroy)
        {
            timeElapsed += Time.deltaTime;
            imageForeground.color = Color.Lerp(Color.white, Transparent, timeElapsed / DelayTransition);
            if (timeElapsed >= DelayTransition)
            {
                Destroy(gameObject.GetComponentInParent<Canvas>().gameObject);
            }
        }
    }

    void LoadNextScene()
    {
        // The guard makes the scene load start only once, even if this is reached again.
        if (clicked)
            return;
        clicked = true;
        SceneManager.LoadSceneAsync("Start");
        loading = false;
    }
}

using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The "+ 500" effect: after a delay the text's object shows the given text, then hides again
/// after TimeDisplayed. A new launch replaces one still running.
/// </summary>
public class ScoreEffectManager : MonoBehaviour
{
    private static ScoreEffectManager instance;

    [SerializeField]
    private Text Text; // its object is shown and hidden, so it must not be this one
    [SerializeField]
    private float TimeDisplayed = 1.5f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of ScoreEffectManager");
            Destroy(this);
        }
    }

    public static ScoreEffectManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// With stay set, the text remains shown until the next launch.
    /// </summary>
    public void Launch(string text, bool stay, float delay)
    {
        StopAllCoroutines();
        Text.gameObject.SetActive(false);
        StartCoroutine(Play(text, stay, delay));
    }

    IEnumerator Play(string text, bool stay, float delay)
    {
        yield return new WaitForSeconds(delay);
        Text.text = text;
        Text.gameObject.SetActive(true);
        if (stay)
            yield break;

        yield return new WaitForSeconds(TimeDisplayed);
        Text.gameObject.SetActive(false);
    }
}

/*
 * Sets the sibling Text once, at Start, to the string LocalizationManager returns for key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizationUIText : MonoBehaviour {

    public string key;
    
    // Use this for initialization
    void Start () {

        gameObject.GetComponent<Text>().text = LocalizationManager.Instance.GetText(key);
    }
	
}

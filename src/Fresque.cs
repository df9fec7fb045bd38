/*
 * Shows visitor pictures as rings of textured planes spinning around this object. launchFresque,
 * which Start calls when isLightScanner is set, requests pictures if none are loaded. DoStart then
 * waits for VisitorManager and spreads the URLs over up to three rings. Each ring is a child pivot
 * with PlaneRotation, and each plane gets a ClickManager that reads and writes the last* fields
 * here. Clear stops loading and destroys all children, which allows a new launch.
 */
using UnityEngine;
using System.Collections;
using DigitalRuby.Tween;
using System.Collections.Generic;
using System;

public class Fresque : MonoBehaviour
{
	private List<string> images;
	[HideInInspector]
	public GameObject lastSelectedObject;
	[HideInInspector]
	public Transform lastGameObject;
    protected ScannerManager sm;
	/// <summary>
	/// Keeps launchFresque from starting a second load until Clear resets it.
	/// </summary>
	protected bool blocing = false;
	public bool isLightScanner = false;
	[HideInInspector]
	public Vector3 lastLocalPosition = Vector3.negativeInfinity;

	[HideInInspector]
	public Vector3 lastLocalScale = Vector3.negativeInfinity;

    public void Start()
    {
        sm = ScannerManager.GetInstance();

		if(isLightScanner == true)
		{
			launchFresque();
		}

    }

	public IEnumerator DoStart()
	{   //load aditionnal pictures at distance 
		Resources.UnloadUnusedAssets();
		GC.Collect();

		float rayon1 = 0.8f;
		float rayon2 = 1.6f;
		float rayon3 = 2.4f;

		float speed1 = 5.5f;
		float speed2 = -6f;
		float speed3 = 7f;


		// Polls every 0.1 s until VisitorManager reports at least one picture, then waits one more
		// second before reading the URLs.
		while (VisitorManager.GetInstance().GetPicturesCount() == 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(1);

		this.images = VisitorManager.GetInstance().PicturesUrl;
		var nbImages = this.images.Count;
		// Pictures 0–4 go on radius 0.8, pictures 5–14 on radius 1.6, and the rest on radius 2.4,
		// with spin directions alternating. For example, 20 pictures give rings of 5, 10 and 5.
		if (nbImages <= 5)
		{
			StartCoroutine(loadImages (0, nbImages, rayon1, speed1));
		}
		else
		{
			StartCoroutine(loadImages (0, 5, rayon1, speed1));
			if (nbImages <= 15)
			{
				StartCoroutine(loadImages (5, nbImages, rayon2, speed2));
			}
			else
			{
				StartCoroutine(loadImages (5, 15, rayon2, speed2));
				StartCoroutine(loadImages (15, nbImages, rayon3, speed3));
			}
		}

	}

    /// <summary>
    /// nbImages is an end index, not a count. Indices begin..nbImages-1 are downloaded one after
    /// another under a fresh pivot that spins at the given speed.
    /// </summary>
    private IEnumerator loadImages(int begin, int nbImages, float rayon, float speed)
    {
        float angle = 0.1f;
        GameObject planeSup = new GameObject();
        planeSup.transform.parent = transform;
        planeSup.transform.localScale = new Vector3(1, 1, 1);
        planeSup.transform.localPosition = new Vector3(0, 0, 0);
        planeSup.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        planeSup.AddComponent<PlaneRotation>();
        planeSup.GetComponent<PlaneRotation>().speed = speed;

        for (var i = begin; i < nbImages; i++)
        {
            String url = images[i];
            url = AppConstants.API_URL_PROTOCOL + url;

            using (WWW www = new WWW(url))
            {
                yield return www;

                Texture2D tex = new Texture2D(2, 2);
                www.LoadImageIntoTexture(tex);

                GameObject plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
                plane.transform.parent = planeSup.transform;
                plane.transform.localPosition = new Vector3(rayon * Mathf.Cos(angle), 0, rayon * Mathf.Sin(angle));
                plane.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
                plane.transform.localRotation = Quaternion.Euler(180, 0, 0);
                plane.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
                plane.GetComponent<Renderer>().material.mainTexture = tex;
                plane.AddComponent<ClickManager>();
                plane.GetComponent<ClickManager>().setParent(gameObject);
                plane.GetComponent<MeshCollider>().convex = true;
                // The step is a full turn divided by this ring's size, starting from 0.1 rad. A
                // ring of 5 steps by about 1.257 rad.
                angle += (2 * Mathf.PI) / (nbImages - begin);

                tex = null;
            }
        }
    }


	//clear pictures on the frieze
	public void Clear()
	{
		StopAllCoroutines();
		foreach (Transform o in transform)
		{
			Destroy(o.gameObject);
		}

		this.blocing = false;
	}

	public void launchFresque()
	{

		// Goes on only when DoScan returns -2 and no load is already running.
		if (this.sm.DoScan() != -2 || blocing == true) return;
		
		if (APIManager.GetInstance() != null && VisitorManager.GetInstance().GetPicturesCount() == 0)
		{
			APIManager.GetInstance().GetPictures();
		}

		StartCoroutine(DoStart());
		this.blocing = true;
	}

	public void OnDestroy()
	{
		StopAllCoroutines();
	}
}

using UnityEngine;
using DigitalRuby.Tween;

/// <summary>
/// Added to each picture plane. Toggles the plane between its place on the ring and a foreground
/// spot on the image target, and the selection is shared through the Fresque.
/// </summary>
public class ClickManager : MonoBehaviour {

	private GameObject imageTarget;

	private Quaternion rotation;
	private Vector3 foreGroundPosition = new Vector3(0, 0.5f, 0);
	private Vector3 foreGroundScale = new Vector3(0.1f, 0.1f, 0.1f);

	// Use this for initialization
	void Start () {
		rotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		// The rotation is reapplied every frame so the plane keeps its start orientation while the
		// parent ring spins.
		transform.rotation = rotation;
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;

			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));


			if (Physics.Raycast(ray, out hit))
			{
				// setParent must have been called before any click, otherwise imageTarget is null
				// here.
				Fresque fres = imageTarget.GetComponent<Fresque>();

					// Every plane receives the same click, so only the plane whose collider was
					// hit reacts.
					if(hit.collider == transform.GetComponent<Collider>()){
					if(fres.lastSelectedObject == null){
						// The ring position, scale and parent are saved first, because reparenting
						// to the image target changes the local coordinates.
						fres.lastSelectedObject = gameObject;

						fres.lastLocalPosition = transform.localPosition;
						fres.lastLocalScale = transform.localScale;
						fres.lastGameObject = transform.parent;

						transform.parent = imageTarget.transform;				

						// The tween starts from localPosition read after reparenting, so the move
						// begins where the plane already is.
						move(gameObject, transform.localPosition, foreGroundPosition, 0.5f);
						scale(gameObject, transform.localScale, foreGroundScale, 0.5f);
					}
					else if( fres.lastSelectedObject != gameObject){
						// A different plane was hit while one is selected: the selected one goes
						// back to its ring. The hit plane is not brought forward until a later
						// tap.
						fres.lastSelectedObject.transform.parent = fres.lastGameObject;
						
						move(fres.lastSelectedObject, fres.lastSelectedObject.transform.localPosition, fres.lastLocalPosition, 0.5f);
						// 0.05 matches the scale given to planes when they are created.
						scale(fres.lastSelectedObject, fres.lastSelectedObject.transform.localScale, new Vector3(0.05f, 0.05f, 0.05f), 0.5f);

						fres.lastSelectedObject = null;
					}
					else{
						fres.lastSelectedObject.transform.parent = fres.lastGameObject;
						
						move(fres.lastSelectedObject, fres.lastSelectedObject.transform.localPosition, fres.lastLocalPosition, 0.5f);
						scale(fres.lastSelectedObject, fres.lastSelectedObject.transform.localScale, new Vector3(0.05f, 0.05f, 0.05f), 0.5f);

						fres.lastSelectedObject = null;
					}
				}

			}
		}
	}
	public void setParent(GameObject p)
	{
		imageTarget = p;
	}

	private void move(GameObject obj, Vector3 startPosition , Vector3 endPosition, float duration){
		// move the object
		obj.gameObject.Tween("Move", startPosition, endPosition, duration, TweenScaleFunctions.CubicEaseIn, (t) =>
		{
			// progress is 0.0 to 1.0, t.CurrentValue is a Vector3 which is the position to move the object to
			// must access transform on every invocation in case the object is destroyed mid-tween
			obj.gameObject.transform.localPosition = t.CurrentValue;
		}, null);
	}

	private void scale(GameObject obj, Vector3 startScale , Vector3 endScale, float duration){
		// scale the object
		obj.gameObject.Tween("Scale", startScale, endScale, duration, TweenScaleFunctions.CubicEaseIn, (t) =>
		{
			// progress is 0.0 to 1.0, t.CurrentValue is a Vector3 which is the scale to set the object to
			// must access transform on every invocation in case the object is destroyed mid-tween
			obj.gameObject.transform.localScale = t.CurrentValue;
		}, null);
	}
}

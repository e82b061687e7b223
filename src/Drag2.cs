using UnityEngine;

public class Drag2 : MonoBehaviour {
	
	private float 				dist;
	private bool 				dragging;
	private Transform 			toDrag;
	private Vector3 			offset;

	
	// Update is called once per frame
	void Update () {
		Touch touch;
		
		// Any touch count other than exactly one ends the drag, so a second finger leaves the
		// object where it is.
		if(Input.touchCount != 1 )
		{	dragging = false;
			return;
		}
		
		Vector3 getPos;
		touch 				= Input.touches[0];
		Vector3 position 	= touch.position;
				
		if( touch.phase == TouchPhase.Began)
		{		// raycasting : NGUI
				Ray ray					= Camera.main.ScreenPointToRay(position); 
				RaycastHit hit;		// This is where the ray hits.. 
				if( Physics.Raycast(ray, out hit))		//  And to get here, there should be the collider for each
				{  	Debug.Log("Here");
						toDrag 				= hit.transform;
						// dist is the object's depth from the camera. Reusing it in
						// ScreenToWorldPoint keeps the object in its plane, and offset keeps the
						// grabbed point under the finger.
						dist 				= hit.transform.position.z - Camera.main.transform.position.z;

						getPos 				= new Vector3(position.x, position.y, dist);
						getPos 				= Camera.main.ScreenToWorldPoint(getPos);
						offset 				= toDrag.position - getPos;
						dragging 			= true;
				}
		}
		
		if(dragging && touch.phase == TouchPhase.Moved)		// to do nothing in the case its not moved
		{		getPos 					= new Vector3(Input.mousePosition.x, Input.mousePosition.y, dist);
				getPos 					= Camera.main.ScreenToWorldPoint(getPos);
				toDrag.position 		= getPos + offset;
		}
		
		if(dragging && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
		{		dragging				= false;
		}
	}
	
}

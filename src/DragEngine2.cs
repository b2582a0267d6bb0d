/*
 * Turns finger gestures into drag-and-drop puzzle play. A press raycasts for the object under the
 * finger and acts by its tag: "Drag" pieces can be moved and placed, "Interact" objects only play
 * their animation and sound, and the "Exit" object returns to the main menu when dropped on the
 * exit area. Drag moves follow the finger in world space. A drag end either snaps a piece onto its
 * matching slot or tweens it back home. The held object, the finger that owns it and the dragBegan
 * flag are shared by all handlers, so each one after the press checks that finger index. A
 * finished placement reaches GameManager.Counter through cDone.
 */
using UnityEngine;
using System.Collections;

public class DragEngine2 : MonoBehaviour 
{
	/// <summary>
	/// Object held by the current press. It is null when nothing is held, which is what lets a new
	/// press pick something.
	/// </summary>
	GameObject draggedBody;
	/// <summary>
	/// Piece whose return tween is running; cHold lowers its depth when that tween ends.
	/// </summary>
	GameObject holdBody;
	/// <summary>
	/// Index of the finger that started the hold; events from other fingers are ignored.
	/// </summary>
	int finger;
	/// <summary>
	/// Home position and scale, keyed by object name. They are stored only on the first press, so a
	/// later press on a moved piece cannot overwrite them. Objects with the same name share one
	/// entry.
	/// </summary>
	Hashtable initialPos = new Hashtable();
	Hashtable initialSca = new Hashtable();
	/// <summary>
	/// Slot the last placed piece snaps to, read by cDone after the position tween.
	/// </summary>
	private GameObject cork;
	public AudioClip take;
	public AudioClip back;
	public AudioClip place;
	public AudioClip interact;
	public ParticleEmitter emitter;
	/// <summary>
	/// Becomes true only once a real drag starts; a press and release without it counts as a tap.
	/// </summary>
	private bool dragBegan = false;
	public GameObject exitArea;
		
	void OnEnable() 
	{
	  FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
	  FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
	  FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
	  FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
	  FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
	}
	    
	void OnDisable() 
	{
	  FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
	  FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
	  FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
	  FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
	  FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
	}

	void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		// While one object is held, presses from other fingers pick nothing.
		if (!draggedBody)
		{
	  		draggedBody = PickObject(fingerPos);
				if ((draggedBody) && (draggedBody.tag == "Drag"))
					{
						NGUITools.PlaySound(take, 1.0f);
			  			finger = fingerIndex;
						dragBegan = false;
	  					if ((initialPos[draggedBody.name] == null) && (initialSca[draggedBody.name] == null))
	  					{
	  						initialPos[draggedBody.name] = draggedBody.transform.localPosition;
							initialSca[draggedBody.name] = draggedBody.transform.localScale;
       					}
						// Depth 99 draws the held piece above everything else. It drops to 1 once
						// placed, or to 4 after it returns home.
						draggedBody.GetComponentInChildren<UIWidget>().depth = 99;
						TweenScale tween = UITweener.Begin<TweenScale>(draggedBody, 0.1f);
						tween.from = tween.scale;
	 					tween.to = new Vector3(1f,1f,1f);
					    tween.method = UITweener.Method.EaseOut;
					}
					
				else if ((draggedBody) && (draggedBody.tag == "Interact"))
					{
						if (draggedBody.GetComponent<Animation>())
						{
							draggedBody.GetComponent<Animation>().Play();
							if (draggedBody.GetComponent<AudioSource>())
							{
								draggedBody.GetComponent<AudioSource>().Play();
							}
							else
							{
								NGUITools.PlaySound(interact, 1.0f);
							}
						}
						// Interact objects are never held, so clearing here frees the next press.
						draggedBody = null;
					}
				
				else if ((draggedBody) && (draggedBody.tag == "Exit"))
						{
				  			// The exit area shows only while the exit button is held, and the
				  			// button turns fully opaque. Both revert, with alpha back to 0.33, on
				  			// release or on a missed drop.
				  			exitArea.active = true;
				  			finger = fingerIndex;
							dragBegan = false;
							draggedBody.GetComponent<UIWidget>().color = new Color(1.0f,1.0f,1.0f,1.0f);
				  			if ((initialPos[draggedBody.name] == null) && (initialSca[draggedBody.name] == null))
	  						{
			  					initialPos[draggedBody.name] = draggedBody.transform.localPosition;
			  					initialSca[draggedBody.name] = draggedBody.transform.localScale;
			  				}
						}

				else
	  		{
				// Hits with any other tag are not held.
				draggedBody = null;
			}
		}
	}
	    
	void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
	  if ((draggedBody) && (finger == fingerIndex))
	  {
	  		dragBegan = true;
	  }
	}

	void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if ((draggedBody) && (finger == fingerIndex))
	  	{
		   	// delta is the movement since the last event, so subtracting it gives the previous
		   	// screen point.
		   	Vector2 prevPos = fingerPos - delta;
		    // Using the object's depth from the camera puts both screen points on the object's
		    // plane, so adding their world difference moves it under the finger without changing
		    // z.
		    float zoffset = Mathf.Abs( draggedBody.transform.position.z - UnityEngine.Camera.main.transform.position.z);
		    Vector3 oldScreenWorldPos = UnityEngine.Camera.main.ScreenToWorldPoint( new Vector3( fingerPos.x, fingerPos.y, zoffset ) );
		    Vector3 prevScreenWorldPos = UnityEngine.Camera.main.ScreenToWorldPoint( new Vector3( prevPos.x, prevPos.y, zoffset ) );
		    Vector3 worldDelta = oldScreenWorldPos - prevScreenWorldPos;
		    draggedBody.transform.position += worldDelta;
	  	}
	}
	
	void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	   if ((draggedBody) && (finger == fingerIndex))
	  {		
			// A tap without a drag shrinks a Drag piece back to its stored scale over 0.4s and
			// releases it at once; cHold resets its depth when the tween ends.
			if (!dragBegan && (draggedBody.tag == "Drag"))
			{
				holdBody = draggedBody;
				TweenScale tween = UITweener.Begin<TweenScale>(draggedBody, 0.4f);
				tween.from = tween.scale;
	 			tween.to = (Vector3)initialSca[draggedBody.name];
			    tween.method = UITweener.Method.EaseOut;
				tween.eventReceiver = gameObject;
				tween.callWhenFinished = "cHold";
	  			draggedBody = null;
			}
			else if (!dragBegan && (draggedBody.tag == "Exit"))
			{
				exitArea.active = false;
				draggedBody.GetComponent<UIWidget>().color = new Color(1.0f,1.0f,1.0f,0.33f);
				draggedBody = null;
			}     
	  }
	}
	
	void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if ((draggedBody) && (draggedBody.tag == "Drag") && (finger == fingerIndex))
	  	{
			// z is left at 0, so the overlap test runs at the collider's x,y centre on the z = 0
			// plane.
			Vector3 dpos = new Vector3(draggedBody.GetComponent<Collider>().bounds.center.x, draggedBody.GetComponent<Collider>().bounds.center.y);
			var hitColliders = Physics.OverlapSphere(dpos , 0.1f);
			Collider orientationCollider = null;
			if (hitColliders.Length > 0)
			{ 
				foreach (Collider h in hitColliders) 
				{
	 				 // The matching slot is the collider named after the piece plus "c". For
	 				 // example, a piece named "Truck" only fits a collider named "Truckc".
	 				 if ((draggedBody.name+"c") == h.name)
					{
				  		orientationCollider = h;
						break;
					}
				} 
			}
			if (orientationCollider)
			{
				draggedBody.GetComponentInChildren<UIWidget>().depth = 1;
			  	cork = orientationCollider.transform.gameObject;
			  	NGUITools.PlaySound(place, 1.0f);
				
				if (draggedBody.GetComponent<AudioSource>())
				{
					draggedBody.GetComponent<AudioSource>().Play();
				}
				
				TweenPosition tween = UITweener.Begin<TweenPosition>(draggedBody, 0.1f);
				tween.from = tween.position;
	 			tween.to = cork.transform.localPosition;
			    tween.method = UITweener.Method.EaseOut;
				tween.eventReceiver = gameObject;
				tween.callWhenFinished = "cDone";
				// Retagging means a placed piece can no longer be dragged; a later press plays its
				// animation instead.
				draggedBody.tag = "Interact";
			}
			else
			{
				// With no matching slot, the piece flies back to its stored position and scale
				// over 0.4s, with the back sound at half volume.
				holdBody = draggedBody;
				NGUITools.PlaySound(back, 0.5f);
				
				TweenPosition tween = UITweener.Begin<TweenPosition>(draggedBody, 0.4f);
				tween.from = tween.position;
	 			tween.to = (Vector3)initialPos[draggedBody.name];
			    tween.method = UITweener.Method.EaseOut;
				tween.eventReceiver = gameObject;
				tween.callWhenFinished = "cHold";
				
				TweenScale tween1 = UITweener.Begin<TweenScale>(draggedBody, 0.4f);
				tween1.from = tween1.scale;
	 			tween1.to = (Vector3)initialSca[draggedBody.name];
			    tween1.method = UITweener.Method.EaseOut;
			}
	  			// The piece is released at once, while its tweens are still running.
	  			draggedBody = null;
				dragBegan = false;
		}   
	  else if ((draggedBody) && (draggedBody.tag == "Exit") && (finger == fingerIndex))
	  {
			Vector3 dpos = draggedBody.GetComponent<Collider>().bounds.center;
			var hitColliders = Physics.OverlapSphere(dpos , 0.05f);
			// The button's own collider sits at this centre, so a count of exactly two means one
			// other collider overlaps it. Any other count sends the button back home.
			if (hitColliders.Length == 2)
			{ 	
				// The particle system held by the GameManager on this object is stopped and
				// cleared before the scene changes.
				ParticleSystem pS = GetComponent<GameManager>().emitter;
				if (pS)
				{
					pS.Stop();
					pS.Clear();
				}
	  			Application.LoadLevel("Main Menu");
			}
			else
			{
				exitArea.active = false;
				draggedBody.GetComponent<UIWidget>().color = new Color(1.0f,1.0f,1.0f,0.33f);
				
				TweenPosition tween = UITweener.Begin<TweenPosition>(draggedBody, 0.1f);
				tween.from = tween.position;
	 			tween.to = (Vector3)initialPos[draggedBody.name];
			    tween.method = UITweener.Method.EaseOut;
				draggedBody = null;
				dragBegan = false;
			} 
		}   
	}
	
	GameObject PickObject(Vector2 screenPos)
	{
	  // Returns the object of the first collider hit by a ray from the main camera through the
	  // screen point, or null if nothing is hit.
	  Ray ray = UnityEngine.Camera.main.ScreenPointToRay( screenPos );
	  RaycastHit hit;
	  if (Physics.Raycast(ray, out hit))
	    return hit.collider.gameObject;
	  else
	    return null;
	}
	
	/// <summary>
	/// Called by name as the tween's finish callback; it resets the returned piece to depth 4.
	/// </summary>
	void cHold()
	{
		if (holdBody)
		{
			holdBody.GetComponentInChildren<UIWidget>().depth = 4;
	 		holdBody = null;
		}
	}
	
	/// <summary>
	/// Runs when a placement tween finishes. It hides the slot, emits particles at the slot's x,y
	/// with z set to -100, then counts the placed piece.
	/// </summary>
	void cDone()
	{
		cork.SetActiveRecursively(false);
		emitter.transform.localPosition = new Vector3(cork.transform.localPosition.x, cork.transform.localPosition.y, -100.0f);
		emitter.Emit();
		gameObject.GetComponent<GameManager>().Counter();
	}
}

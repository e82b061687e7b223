/*
 * Makes a card sprite draggable through NGUI press and drag events in a Photon game, and reacts
 * only on the instance whose photonView is owned locally. A press records the touch id and
 * disables the card's collider. The first drag moves the card under the drag-drop root, and later
 * drags shift it by the pointer delta. Release re-enables the collider, and Drop then tests the
 * card's bounds against a pass area or the player area, each looked up by name and cached. mTrans
 * is only set when the object is owned at Awake, and mIsActive must be true before press or drag
 * has any effect.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attaching this script to an object and making it draggable will allow it to be dragged out of the panel and into its
/// parent.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Item")]
public class DragDropItemEx : Photon.MonoBehaviour 
	{
	public				GameObject			prefab;
	public		GameObject			mCurrentTargetLocation;
	public		GameObject			mDiscardTarget;

	public List<GameObject > mAllTargetLocaitons 		= new List<GameObject>();
	
	Transform			mTrans;
	bool				mPressed		= false;
	int					mTouchID;
	bool				mIsDragging		= false;
	bool				mSticky			= false;	
	Transform			mInitialPos;
	GameObject						mContainer;
	GameObject						mDeckContainer			= null;
	GameObject						mPassContainer 			= null;
	public	bool				mIsActive				= false;
						
	public bool					mIsStockCard			= false;
	public bool 				mIsDsicardPileCard		= false;
	
						//Sound clips of the card
	public AudioClip			mPickClip;
	public AudioClip			mDropClip;
	
	
	public	int					mPosition;
	public bool					mIsPassCard				= false;
	public int					mOriginalDepth			= 0;
	
	UIRoot						mRoot;

	
	
	void UpdateTable()
	{if(photonView.isMine)
		{	UITable parent = NGUITools.FindInParents<UITable>(this.gameObject);
			// Tells an enclosing UITable, if any, to reposition its children.
			if (parent != null) parent.repositionNow = true;
		}
	}
	
	void playSound(int whichSound)
	{
	}
	
		
		public void Drop()
		{if(!this.photonView.isMine)									// only touches the Object that is this is attached to
				return;
		
		// Pass cards are checked against the pass area. Other cards that end outside the player
		// area get rotate(false).
		if(mIsPassCard)
			{	isInsidePassCollider();
			}
		else
			{	bool legal	= isInsideDeckContainer();
				if(!legal)
					{	this.rotate(false);
					}
			}
	} // end of drop
	
	
	
	
	void Awake () 
		{ if (this.photonView.isMine == true)
			{mTrans = transform;	}
	}
	
	void OnDrag (Vector2 delta)
	{
		  if(!mIsActive)
	 	{return;
	 		}
		
		// Moves only for the touch that started the press, so a second finger cannot drag this
		// card.
		if (mPressed && UICamera.currentTouchID == mTouchID && this.enabled)
			{ if (!mIsDragging && this.photonView.isMine)
					{
						mIsDragging = true;
						mRoot = NGUITools.FindInParents<UIRoot>(mTrans.gameObject);

						if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

						// Zeroing z keeps the card in its new parent's plane.
						Vector3 v 					= mTrans.localPosition;
						v.z							= 0;
						mTrans.localPosition 		= v;
						NGUITools.MarkParentAsChanged(gameObject);
					}
			else if (this.photonView.isMine) 
					mTrans.localPosition += (Vector3)delta * mRoot.pixelSizeAdjustment;
			}
	}
	
	void OnPress(bool isPressed)
	{	
		if(!this.photonView.isMine)									// only touches the Object that is this is attached to
				return;
		
		
		if(!mIsActive)
		{	return;
		}
	
		if (this.enabled)
			{	
				if (isPressed)
				{
						playSound(0);
						rotate(false);
						// A repeated press while already held is ignored after the sound and
						// rotate calls.
						if (mPressed) { return; }											// to avoid the facilities that is being provided by the NGUI .. here - ignore it
						mPressed = true;
						mTouchID = UICamera.currentTouchID;
						
						if (!UICamera.current.stickyPress) { mSticky = true; }
				}
			else
				{	
					playSound(0);
					rotate(true);
					mPressed = false;
						if (mSticky) { mSticky = false; }
				}
		
			mIsDragging = false;
				Collider col = GetComponent<Collider>();
				// The collider is off only while held. It is on again before Drop, whose bounds
				// test reads this collider.
				if (col != null) col.enabled = !isPressed;
		
				if (!isPressed) Drop();
			}
		
	}
	
	
	private bool isInsideDeckContainer()
	{
		bool check = false;
		
		// Lookup by name is cached. If the object is missing, the method returns false and
		// searches again on the next call.
		if(mDeckContainer == null)
			mDeckContainer = GameObject.Find("PlayerCollider");

		if(mDeckContainer != null)
		{	if(mDeckContainer.GetComponent<UnityEngine.Collider>().bounds.Intersects(gameObject.transform.GetComponent<UnityEngine.Collider>().bounds))
				check = true;
			else
				check = false;
		}
		
		return check;
	}
	
	
	private bool isInsidePassCollider()
	{
		bool check = false;
		
		if(mPassContainer == null)
			mPassContainer = GameObject.Find ("pass_colliider");
		if(mPassContainer != null)
			{	if(mPassContainer.GetComponent<UnityEngine.Collider>().bounds.Intersects(gameObject.transform.GetComponent<UnityEngine.Collider>().bounds))
					check = true;
				else
					check = false;
			}
		
		return check;
	}
	
	
	private bool isInsideContainer()
	{		bool check = false;
			return check;
	}
	
		public		void		moveToTarget()
			{
			}
		
		private void rotate(bool isRotate)
		{
		
		}

}

/*
 * Keeps a second TextMeshPro, on a child named "outline" plus the layer number, in step with the
 * TextMeshPro on this object. Awake finds or builds that child, copying the RectTransform and any
 * CurveText across by reflection; a CurveText here with no match on the child makes the child be
 * rebuilt. While enabled, a TMPro text-changed handler copies each new text over, follows this
 * renderer's enabled state and refreshes both curves. Enabling refreshes the child at once and
 * again at the end of the frame, and disabling unregisters and hides it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;

[ExecuteInEditMode]
public class TextMeshProOutline :  MonoBehaviour {

	[SerializeField][HideInInspector]  bool verifiedIfAutoOutline= false;
	public bool overrideAutoOutline= false;

	float minFontSize = 350;
	float minOutlineSize = 0.48f;
	float maxFontSize = 900;
	float maxOutlineSize = 0.222f;


	TextMeshPro me;
	public TextMeshPro outline;

	public int layer= 1;

	int llayer = 1;

	public Material outlineMaterial;
	Material prev_outlineMaterial;

	Vector3 offset;
	List<Component> textCompsKeys = new List<Component>();

	Dictionary<Component,Component> allTextComps = new Dictionary<Component, Component>();

	CurveText myCurve,outlineCurve;


	bool updating;

	void Awake(){

	


		Setup ();
		ConstantSetup ();

	
	}

	
	void ConstantSetup(){

		
		
		myCurve = GetComponent <CurveText> ();
		
		// Dereferences outline, so Setup must have run first; a CurveText here with none on the
		// child triggers Renew.
		if (myCurve != null && outlineCurve == null) {

			outlineCurve = outline.GetComponent <CurveText> ();

			if (outlineCurve == null) {
				Renew ();
			}
		}

		if (myCurve != null) {
			outlineCurve.UpdateText ();
		}
	}

	/// <summary>
	/// An assigned outline, or a child found under the expected name, is reused as is; only a
	/// missing one is created and given copied components.
	/// </summary>
	void Setup(){
		
		if (me == null) {
			me = GetComponent <TextMeshPro> ();
		}

	
		if (outline != null)
			return;

		Transform trans = transform.Find ("outline"+layer);

		if (trans != null) {

			outline = trans.GetComponent <TextMeshPro> ();

		}

		if (outline == null) {
			
			
			
			// Each layer sits a further 0.02 along local z, so layer 2 is at 0.04.
			offset.z = 0.02f * layer;
			
			GameObject o = new GameObject ();
			
			o.name = "outline" + layer;
			
			o.layer = this.gameObject.layer;
			
			outline = o.AddComponent <TextMeshPro> ();
			
			SetupRect ();
			
			
			// The RectTransform values were copied while unparented; SetParent and localPosition
			// then place the child at offset relative to this object.
			RectTransform otrans = o.GetComponent <RectTransform> ();
			
			otrans.SetParent (transform, true);
			
			otrans.localPosition = offset;
			
			
			SetupPertinentComps ();
			
			
			
			// myCurve is only assigned in ConstantSetup, so this branch runs when Setup is reached
			// again through Renew.
			if (myCurve != null) {

				outlineCurve = o.GetComponent <CurveText> ();

					outlineCurve.UpdateText ();
				
			}
			
		}
	}

	/// <summary>
	/// Hides the child by running the disable steps directly, without disabling this component.
	/// </summary>
	internal void HideOutline(){
		OnDisable ();
	}

	void SetupPertinentComps(){
		
		AddCompToList <CurveText> ();
		
		SyncComps ();
		
	}

	void SyncComps(){
		// Copies each recorded source component onto its paired outline component, last added
		// first.
		foreach (int i in Enumerable.Range(0,textCompsKeys.Count).Reverse()) {
			Component from = textCompsKeys [i];
			Component to = allTextComps [from];
			SyncComp (from, to);
		}
	}

	internal void ResumeOutline(){
		OnEnable ();
		outline.text = me.text;
	}

	/// <summary>
	/// Copies every public writable property except name and material, logging failures, then every
	/// public field except name, m_meshFilter and m_renderer, ignoring failures.
	/// </summary>
	void SyncComp(Component from,Component to){
		
		foreach (int j in Enumerable.Range(0,((from.GetType().GetProperties())).Length).Reverse()) {
			var property = ((from.GetType().GetProperties())[j] );
			
			if (property.Name!="name" && property.CanWrite && property.Name !="material")
				try{
				
				property.SetValue (to,property.GetValue (from));
			} catch (Exception e){
				
				Debug.LogError (e + " and The name was " + property.Name);
			}
		}
		
		
		foreach (int j in Enumerable.Range(0,((from.GetType().GetFields())).Length).Reverse()) {
			
			try{
				var field = ((from.GetType().GetFields())[j] );
				
				
				if (field.Name!="name" && field.Name != "m_meshFilter" && field.Name != "m_renderer")
					
					field.SetValue (to,field.GetValue (from));
				
				
				
			} catch (Exception){
				
			}
		}
	}

	/// <summary>
	/// Adds and records a pair only when this object has T and the outline lacks it; otherwise
	/// returns the outline's existing T, or null.
	/// </summary>
	T AddCompToList <T> () where T : Component{
		
		T mycomp = GetComponent <T> ();
		
		T outlineComp = outline.GetComponent <T> ();
		
		if (mycomp != null && outlineComp == null) {
			
			if(!textCompsKeys.Contains (mycomp))
				textCompsKeys.Add (mycomp);
			
			
			outlineComp = outline.gameObject.AddComponent <T> (); 
			
			if (!allTextComps.ContainsKey (mycomp)) {
				allTextComps.Add (mycomp, outlineComp);
			} else {
				allTextComps [mycomp] = outlineComp;
			}
			
		}
		
		return outlineComp;
	}
	
	void SetupRect(){
		
		RectTransform outlineRect = outline.GetComponent <RectTransform> ();
		
		
		SyncComp (me.GetComponent <RectTransform> (), outlineRect);
	}
	
	void Renew(){
		// The outline is rebuilt, not found again under its name without the copied parts.
		if (outline != null)
			DestroyImmediate (outline.gameObject);
		outline = null;

			textCompsKeys.Clear ();
		
		
		allTextComps.Clear ();
		
		me = null;
		
		prev_outlineMaterial = null; 	
		
		Setup();
	}

	void OnDestroy(){
		if (outline != null)
			DestroyImmediate (outline.gameObject);
	}
	
	void OnEnable(){
		// Skipped while a text-change copy is running, so the handler is not added again and no
		// refresh restarts.
		if (updating)
			return;
		TMPro_EventManager.TEXT_CHANGED_EVENT.Add (ON_TEXT_CHANGED);


		UpdateMe ();
	}

	void UpdateMe(){
		UpdateMeInside ();
		StartCoroutine(UpdateMeInsideDelay());
	}

	/// <summary>
	/// The outline component stays off until the end of the frame, when the second refresh turns it
	/// back on.
	/// </summary>
	IEnumerator UpdateMeInsideDelay(){
		if (outline != null) {
			outline.enabled = false;
		}
		yield return new WaitForEndOfFrame ();
		UpdateMeInside ();
	}

	void UpdateMeInside(){
		if (outline != null) {
			outline.gameObject.SetActive (true);
			outline.enabled = true;
			// Clearing first makes the next assignment a different value unless the source text is
			// empty.
			outline.text = "";

		
			outline.text = me.text;
			outline.ForceMeshUpdate ();
		}
		
		if (myCurve == null) {
			ConstantSetup ();
		}

		// Toggling the component reruns its disable and enable handling; unlike the block above,
		// this needs outline to be set.
		outline.enabled = false;
		outline.enabled = true;
		
		
		if (myCurve != null) {
			
			outlineCurve.UpdateText ();
		}
	}
	

	
	
	void OnDisable(){
		


		TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
		
		if (outline != null) {
			
			outline.gameObject.SetActive (false);
			
		}
	}

	/// <summary>
	/// Unlike OnDisable, the handler stays registered, so the next text change here can show the
	/// outline again.
	/// </summary>
	public void ForceDisable(){

		if (outline != null) {
			
			outline.gameObject.SetActive (false);
			
		}
	}
	

	
	void ON_TEXT_CHANGED(UnityEngine.Object obj){
		// The event fires for every TMPro text, so only this object's changes are copied; the flag
		// stops re-entry if the curve updates raise another change here.
		if (obj == me && !updating) {
			updating = true;

			outline.text = me.text;
			
			if(me.renderer.enabled)
				outline.gameObject.SetActive (true);
			else
				outline.gameObject.SetActive (false);
			
			outline.ForceMeshUpdate ();


			if (myCurve != null) {
				
				myCurve.UpdateText ();
				outlineCurve.UpdateText ();
				
			}
			
			updating = false;
		}
	}
	
		
		   

}

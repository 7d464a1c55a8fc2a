/*
 * Plays a shader fade on the UI Graphics under the GUI3D's panels. It does this by swapping each
 * Graphic's material for one shared copy of transitionMaterial and restoring the saved materials
 * when the fade ends. OnStartTransition picks intro or outro from the current state. OnUpdate then
 * lerps the copy's threshold from minimum to maximum as an unscaled timer runs. The graphics and
 * originalMaterials lists are kept index-aligned so restoring can pair them. Intro setup is
 * deferred to LateUpdate, while outro swaps at once and restores one update after its timer
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GUI3D))]
public class GUI3DMaterialTransition : GUI3DTransition {
	
	public float transitionLength = 1f;
	public Material transitionMaterial;
	[Range(-1f, 2f)]
	public float MaterialFadeMinimumValue = -0.5f;
	[Range(-1f, 2f)]
	public float MaterialFadeMaximumValue = 1.85f;

	public Graphic[] graphicsToIgnore;

	private List<Graphic> graphics = new List<Graphic>();
	private List<Material> originalMaterials = new List<Material>();

	private CounterTimer timer = null;
	private GUI3D gui;
	/// <summary>
	/// Single copy made in Awake and shared by every swapped Graphic; restoring recognises swapped
	/// graphics by reference equality with it.
	/// </summary>
	private Material instancedMaterial;

	private bool switchToOriginalMaterialsOnNextUpdate = false;
	private bool startIntroInLateUpdate = false;

	/// <summary>
	/// Static scratch buffer shared by all instances, cleared after each panel so the next query
	/// starts empty.
	/// </summary>
	static private List<Graphic> tmpGraphics = new List<Graphic>();


	protected override void Awake(){
		base.Awake();

		// Working on a copy keeps the SetFloat calls below from changing the transitionMaterial
		// asset itself.
		instancedMaterial = new Material(transitionMaterial);

		gui = this.GetComponent<GUI3D>();
	}

	protected override void OnStartTransition(){

		// Hide, Outro or WaitingOutro start an intro, and Show, Intro or WaitingIntro start an
		// outro; any other state starts nothing.
		if (CurrentState == GUI3DTransition.States.Hide || 
		    CurrentState == GUI3DTransition.States.Outro ||
		    CurrentState == GUI3DTransition.States.WaitingOutro ){
			StartMaterialTransitionIntro();
		}else if(CurrentState == GUI3DTransition.States.Show ||
		         CurrentState == GUI3DTransition.States.Intro ||
		         CurrentState == GUI3DTransition.States.WaitingIntro ){
			StartMaterialTransitionOutro();
		}
	}

	public void LateUpdate() {
		// Set by StartMaterialTransitionIntro. The graphics are gathered and swapped here, then
		// OnUpdate runs once so the first threshold is applied straight away.
		if(startIntroInLateUpdate) {
			startIntroInLateUpdate = false;

			UpdateAllGraphics();
			SwitchToTransitionMaterial();
			OnUpdate();
		}
	}

	private void StartMaterialTransitionIntro(){
		startIntroInLateUpdate = true;

		timer = new CounterTimer(transitionLength);

		instancedMaterial.SetFloat(MaterialConstants.Instance.THRESHOLD, MaterialFadeMinimumValue);
		instancedMaterial.SetFloat(MaterialConstants.Instance.DIRECTION, 1f);

		CurrentState = GUI3DTransition.States.Intro;
	}

	private void StartMaterialTransitionOutro(){
		timer = new CounterTimer(transitionLength);

		instancedMaterial.SetFloat(MaterialConstants.Instance.THRESHOLD, MaterialFadeMinimumValue);
		instancedMaterial.SetFloat(MaterialConstants.Instance.DIRECTION, 0f);

		UpdateAllGraphics ();
		SwitchToTransitionMaterial();

		CurrentState = GUI3DTransition.States.Outro;
	}

	private void UpdateAllGraphics(){
		// Restore before clearing, or the graphics would keep the transition material with their
		// saved originals discarded.
		if(originalMaterials.Count > 0) {
			// if we already switched this back, then the graphics are invalid
			SwitchToOriginalMaterials();
		}

		graphics.Clear();
		originalMaterials.Clear();

		GUI3DPanel[] panels = gui.Panels;
		foreach(var p in panels){
			p.GetComponentsInChildren<Graphic>(true, tmpGraphics);
			graphics.AddRange(tmpGraphics);
			tmpGraphics.Clear();
		}

		// List.Remove drops only the first match, and an ignored Graphic that is not in the list
		// is a no-op.
		for(int i = 0; i < graphicsToIgnore.Length; ++i) {
			graphics.Remove(graphicsToIgnore[i]);
		}
	}

	private void SwitchToTransitionMaterial() {
		if(originalMaterials.Count > 0) {
			SwitchToOriginalMaterials();
		}

		originalMaterials.Clear();
		for(int i = 0; i < graphics.Count; ++i) {
			// Null or destroyed graphics add no entry, so the two lists only line up while every
			// Graphic exists; SwitchToOriginalMaterials checks the counts before pairing.
			if(graphics[i]) {
				// store old material
				originalMaterials.Add(graphics[i].material);

				// set new material
				graphics[i].material = instancedMaterial;
			}
		}
	}

	private void SwitchToOriginalMaterials() {
		if(graphics.Count == originalMaterials.Count) {
			for(int i = 0; i < graphics.Count; ++i) {
				// Only graphics still using the shared copy are restored, so a material assigned
				// elsewhere during the fade is left alone.
				if(graphics[i] && graphics[i].material == instancedMaterial) {
					// restore old material
					graphics[i].material = originalMaterials[i];
				}
			}
		}

		originalMaterials.Clear();
		switchToOriginalMaterialsOnNextUpdate = false;
	}

	protected override void OnDisable() {
		base.OnDisable();

		// Resetting to Hide means the next start plays an intro.
		SwitchToOriginalMaterials();
		graphics.Clear();

		CurrentState = GUI3DTransition.States.Hide;
		startIntroInLateUpdate = false;
	}

	protected override void OnUpdate(){
		switch (CurrentState){

		case GUI3DTransition.States.Intro:
			UpdateIntro();
			// we ignore Time.timeScale beause we want to be able to pause these transitions
			if(timer) {
				// the timer advances by at most 0.05 seconds per frame
				timer.Update( Mathf.Min(Time.unscaledDeltaTime, 0.05f) );
			}
			break;

		case GUI3DTransition.States.Outro:
			UpdateOutro();
			// we ignore Time.timeScale beause we want to be able to pause these transitions
			if(timer) {
				// With a 1 second transition, a 0.2 s frame still advances the timer by only 0.05,
				// so the fade takes at least 20 updates.
				timer.Update( Mathf.Min(Time.unscaledDeltaTime, 0.05f) );
			}
			break;
		}
	}

	void UpdateOutro() {
		if(timer) {
			// Restoring waits one update after Finished, so the final threshold stays applied for
			// one more call.
			if(switchToOriginalMaterialsOnNextUpdate) {
				SwitchToOriginalMaterials();

				CurrentState = GUI3DTransition.States.Hide;

				StopTransition();

				timer = null;
			}else{
				// With the defaults -0.5 and 1.85, NormalizedTime 0.5 gives -0.5 + 0.5 × 2.35 =
				// 0.675.
				float newValue = Mathf.Lerp(MaterialFadeMinimumValue, MaterialFadeMaximumValue, timer.NormalizedTime);
				instancedMaterial.SetFloat(MaterialConstants.Instance.THRESHOLD, newValue);
				instancedMaterial.SetFloat(MaterialConstants.Instance.DIRECTION, 0f);

				if( timer.Finished ){
					switchToOriginalMaterialsOnNextUpdate = true;
				}
			}
		}
	}

	void UpdateIntro() {
		if(timer){
			float newValue = Mathf.Lerp(MaterialFadeMinimumValue, MaterialFadeMaximumValue, timer.NormalizedTime);
			instancedMaterial.SetFloat(MaterialConstants.Instance.THRESHOLD, newValue);
			instancedMaterial.SetFloat(MaterialConstants.Instance.DIRECTION, 1f);

			// Unlike the outro, the intro restores in the same call its timer finishes.
			if(timer.Finished){
				timer = null;

				SwitchToOriginalMaterials();
				StopTransition();
			}
		}
	}

	protected override void OnStopTransition() {
		// Maps intro states to Show and outro states to Hide; any other state is left unchanged.
		if( CurrentState == GUI3DTransition.States.Intro ||
		    CurrentState == GUI3DTransition.States.WaitingIntro ){
			CurrentState = GUI3DTransition.States.Show;
		}else if(CurrentState == GUI3DTransition.States.Outro ||
		         CurrentState == GUI3DTransition.States.WaitingOutro){
			CurrentState = GUI3DTransition.States.Hide;
		}
	}
}

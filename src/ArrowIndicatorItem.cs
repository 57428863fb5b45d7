/*
 * Fades a left and a right arrow in and out independently, and each arrow keeps its own state.
 * UpdateArrow drives both. A hidden arrow fades to full alpha in 0.23 seconds and, when
 * enableLoopAlpha is set, switches on finishing to an endless one-second ping-pong toward half
 * alpha. A showing or looping arrow fades to zero. Init runs lazily from both Start and
 * UpdateArrow, so a call that arrives before Start still finds the arrows zeroed.
 */
using UnityEngine;

public class ArrowIndicatorItem : MonoBehaviour {

	private ArrowState arrowLeftState = ArrowState.hidding;
	private ArrowState arrowRightState = ArrowState.hidding;

	/// <summary>
	/// Lets only the first Init call zero the alphas; a later reset would cut off a running fade.
	/// </summary>
	private bool isInited = false;

	public bool enableLoopAlpha = true;

	public TweenAlpha arrowLeftSprite;
	public TweenAlpha arrowRightSprite;

	void Start(){
		Init ();
	}

	private void Init(){
		if(isInited)return;
		
		arrowLeftSprite.value = 0;
		arrowRightSprite.value = 0;
		// Both the tween value and the sprite's own alpha are zeroed so the arrows start invisible
		// before any tween has run.
		arrowRightSprite.GetComponent<UISprite>().alpha = 0;
		arrowLeftSprite.GetComponent<UISprite>().alpha = 0;

		arrowLeftState = ArrowState.hidding;
		arrowRightState = ArrowState.hidding;
		
		isInited = true;
	}

	public void UpdateArrow(bool showLeft,bool showRight){
		Init ();
		if(showLeft){
			ShowArrowLeft();
		}else{
			HideArrowLeft();
		}
		if(showRight){
			ShowArrowRight();
		}else{
			HideArrowRight();
		}
	}

	private void HideArrowLeft(){
		// Showing and looping both count as visible, so either of them gets faded out.
		if(arrowLeftState == ArrowState.hidding)return;
		arrowLeftSprite.enabled = false;
		arrowLeftSprite.to = 0;
		arrowLeftSprite.duration = 0.23f;
		arrowLeftSprite.style = UITweener.Style.Once;
		// Clearing onFinished drops a pending loop callback, so a fade-out started mid-fade-in
		// does not turn into a pulse when it finishes.
		arrowLeftSprite.onFinished.Clear();
		arrowLeftSprite.enabled = true;
		arrowLeftSprite.PlayForward();

		arrowLeftState = ArrowState.hidding;
	}

	private void HideArrowRight(){
		if(arrowRightState == ArrowState.hidding)return;
		arrowRightSprite.enabled = false;
		arrowRightSprite.to = 0;
		arrowRightSprite.duration = 0.23f;
		arrowRightSprite.style = UITweener.Style.Once;
		arrowRightSprite.onFinished.Clear();
		arrowRightSprite.enabled = true;
		arrowRightSprite.PlayForward();

		arrowRightState = ArrowState.hidding;
	}

	private void ShowArrowLeft(){
		// Only a hidden arrow is shown, so repeated show requests while visible do not restart the
		// fade.
		if(arrowLeftState != ArrowState.hidding)return;
		arrowLeftSprite.enabled = false;
		arrowLeftSprite.to = 1;
		arrowLeftSprite.duration = 0.23f;
		arrowLeftSprite.style = UITweener.Style.Once;
		if(enableLoopAlpha){
			// The final true registers the callback as one-shot in NGUI's EventDelegate, so the
			// loop is entered once per fade-in.
			EventDelegate.Add(arrowLeftSprite.onFinished, LoopArrowLeft, true);
		}
		arrowLeftSprite.enabled = true;
		arrowLeftSprite.PlayForward();
		arrowLeftState = ArrowState.showing;
	}

	private void ShowArrowRight(){
		if(arrowRightState != ArrowState.hidding)return;
		arrowRightSprite.enabled = false;
		arrowRightSprite.to = 1;
		arrowRightSprite.duration = 0.23f;
		arrowRightSprite.style = UITweener.Style.Once;
		if(enableLoopAlpha){
			EventDelegate.Add(arrowRightSprite.onFinished, LoopArrowRight, true);
		}
		arrowRightSprite.enabled = true;
		arrowRightSprite.PlayForward();
		arrowRightState = ArrowState.showing;
	}

	private void LoopArrowLeft(){
		// The state guard stops a second loop callback from restarting the ping-pong.
		if(arrowLeftState == ArrowState.loop)return;
		arrowLeftSprite.to = 0.5f;
		arrowLeftSprite.duration = 1f;
		arrowLeftSprite.style = UITweener.Style.PingPong;
		arrowLeftSprite.onFinished.Clear();
		arrowLeftSprite.enabled = true;
		arrowLeftSprite.PlayForward();
		arrowLeftState = ArrowState.loop;
	}

	private void LoopArrowRight(){
		if(arrowRightState == ArrowState.loop)return;
		arrowRightSprite.to = 0.5f;
		arrowRightSprite.duration = 1f;
		arrowRightSprite.style = UITweener.Style.PingPong;
		arrowRightSprite.onFinished.Clear();
		arrowRightSprite.enabled = true;
		arrowRightSprite.PlayForward();
		arrowRightState = ArrowState.loop;
	}
}

/*
 * Recognizes a tap on NGUI objects that only counts after a hold of MinDuration seconds without
 * moving more than MoveTolerance. A press records the UI object under the touch; for the info
 * button it also shows a countdown label. A timely release sends OnClick to this object for the
 * info button, or asks target to start a purchase for a locked grid entry. Moving too far, or
 * releasing too early, fails the gesture and hides the label.
 */
using UnityEngine;
[AddComponentMenu( "FingerGestures/Gesture Recognizers/Tap" )]
public class TapGestureRecognizer1 : AveragedGestureRecognizer
{
	public GameObject ParentsLabel;
	private GameObject go = null;
	public GameObject target = null;
	
	public float MinDuration = 0; // Min duration for a tap to be recognized (in seconds)
	public float MoveTolerance = 5;

	public event EventDelegate<TapGestureRecognizer1> OnTap;
	
	protected override void OnBegin( FingerGestures.IFingerList touches )
	{
		// The start position is kept so movement can be measured against MoveTolerance.
		Position = touches.GetAveragePosition();
		StartPosition = Position;
        go = null;
        if (UICamera.lastHit.collider)
        {
            go = UICamera.lastHit.collider.gameObject;
            if (go.name == "Button - Info")
            {
                ParentsLabel.SetActive(true);
            }
        }
		if (ParentsLabel)
		{
		// Fills the localized "Parents" text with MinDuration as the first countdown value.
		ParentsLabel.GetComponent<UILabel>().text = string.Format(
        Localization.instance.Get("Parents"), MinDuration);
		}				
	}

	protected override GestureRecognizer.GestureState OnActive(FingerGestures.IFingerList touches)
	{
		if (touches.Count != RequiredFingerCount )
        {
           if ((touches.Count == 0) && (ElapsedTime >= MinDuration ) && go)
            {
                if (go.name == "Button - Info")
                {
                   gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                else if ((go.transform.parent.name == "Grid") && !Menu.purchased && go.transform.GetChild(0).gameObject.activeSelf)
                {
                    // Alpha of exactly 0.5 is the locked look set by Menu.plock, so only locked
                    // entries start a purchase.
                    if (go.GetComponentInChildren<UIWidget>().color.a == 0.5f)
                    {
                        target.SendMessage("CallIAP", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                 }
                // The tap is raised for any recorded object, even when neither branch above
                // matched.
                RaiseOnTap();
                return GestureRecognizer.GestureState.Recognized;
            }
            
                ParentsLabel.SetActive(false);
                return GestureRecognizer.GestureState.Failed;
        }
		else
        {
            if (ParentsLabel.activeSelf)
            {
                // With MinDuration 0, the label never hides by time. Countdown example:
                // MinDuration 3 and elapsed 1.2 shows ceil(1.8) = 2.
                if ((MinDuration > 0)
                && ElapsedTime >= MinDuration)
                {
                    ParentsLabel.SetActive(false);
                }
				else
                {
                    ParentsLabel.GetComponent<UILabel>().text = string.Format(
                    Localization.instance.Get("Parents"), Mathf.Ceil(MinDuration - ElapsedTime));
                }
            }
			// Comparing squared values avoids a square root; a tolerance of 5 pixels becomes 25.
			float dist = (touches.GetAveragePosition() - StartPosition).sqrMagnitude;
            if (dist >= (MoveTolerance * MoveTolerance))
            {
                ParentsLabel.SetActive(false);
                return GestureRecognizer.GestureState.Failed;
             }

            return GestureRecognizer.GestureState.InProgress;
        }

	}	

	protected void RaiseOnTap()
	{
		if( OnTap != null )
			OnTap( this );
	}
}

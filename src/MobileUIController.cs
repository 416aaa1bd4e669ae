/*
 * Turns on-screen button presses or phone tilt into steering, throttle and brake values, which
 * other code reads from the public ui fields. The set of visible buttons follows three saved
 * settings: button versus tilt steering, auto acceleration and pedal visibility. That set is
 * rebuilt on enable and on disable. Update then polls whichever buttons exist, and a pressed brake
 * always turns throttle off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileUIController : CustomUnitySingleton<MobileUIController>
{
   public IsPressedButton leftButton;
    public IsPressedButton rightButton;
	public IsPressedButton rightButtonRight;
    public IsPressedButton accButton;

    public IsPressedButton brakeButtonRight;
    public IsPressedButton brakeButtonMiddle;
    public IsPressedButton brakeButtonLeft;


    bool autoAcc;
    bool showPedals;
    /// <summary>
    /// True means button steering; false means steering comes from the accelerometer.
    /// </summary>
    bool controlType =true;

    public float uiSteering;
    public bool uiThrottle;
    public bool uiBrakes;

    public AnimationCurve SteeringCurve;
	
	void OnEnable()
    {
        setControlButtons();
    }
    
    void OnDisable()
    {
        setControlButtons();
    }

    void deActivateallControls() {
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        rightButtonRight.gameObject.SetActive(false);
        accButton.gameObject.SetActive(false);
        brakeButtonRight.gameObject.SetActive(false);
        brakeButtonMiddle.gameObject.SetActive(false);
        brakeButtonLeft.gameObject.SetActive(false);
    }
    
    void setControlButtons() {


        // Everything is hidden first, so each branch below only has to enable its own set of
        // buttons.
        deActivateallControls();

        controlType =  DataManager.Instance.persistentObject.controlType;
        autoAcc = DataManager.Instance.persistentObject.autoAcceleration;
        showPedals = DataManager.Instance.persistentObject.showPedals;

        
        // Button steering with manual throttle shows left, right, accelerator and the right-side
        // brake.
        if (controlType && !autoAcc)
        {

            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
            accButton.gameObject.SetActive(true);
            brakeButtonRight.gameObject.SetActive(true);

        }

        // With auto acceleration there is no accelerator, so the right steer button and the middle
        // brake take the right-hand places.
        if (controlType && autoAcc)
        {



            leftButton.gameObject.SetActive(true);
            rightButtonRight.gameObject.SetActive(true);
            brakeButtonMiddle.gameObject.SetActive(true);

        }

        // Tilt steering shows pedals only when showPedals is set.
        if (!controlType && autoAcc && showPedals)
        {

            brakeButtonMiddle.gameObject.SetActive(true);

            
        }
        if (!controlType && !autoAcc && showPedals)
        {
            
            accButton.gameObject.SetActive(true);
            brakeButtonLeft.gameObject.SetActive(true);
            
        }
    }

	
	/// <summary>
	/// controlType is the value cached at the last setControlButtons call, not the live saved
	/// setting.
	/// </summary>
	void Update ()
    {
        if (controlType)
        {
            float uiSteeringLeft = 0.0f;
            float uiSteeringRight = 0.0f;

            if (leftButton.isPressed) uiSteeringLeft = -1.0f;
            else uiSteeringLeft = 0.0f;
            if (rightButton.isPressed || rightButtonRight.isPressed) uiSteeringRight = 1.0f;
            else uiSteeringRight = 0.0f;

            // Holding both sides gives -1 + 1 = 0, so opposing buttons cancel out.
            uiSteering = uiSteeringLeft + uiSteeringRight;
        }
        else 
        {
            uiSteering = AccelerometerSteering();
        }

        bool uiBrakesState = brakeButtonRight.isPressed || brakeButtonMiddle.isPressed || brakeButtonLeft.isPressed;
        bool uiThrottleState = accButton.isPressed;

        // Here auto acceleration is read live, so with it on, throttle is on whenever no brake is
        // pressed.
        if (uiThrottleState || DataManager.Instance.persistentObject.autoAcceleration)
        {
            if (!uiBrakesState) uiThrottle = true;
            else uiThrottle = false;
        }
        else uiThrottle = false;

        if (uiBrakesState) uiBrakes = true;
        else uiBrakes = false;

    }

    /// <summary>
    /// The absolute tilt goes through SteeringCurve, is scaled by 1 + 2 × sensitivity and clamped
    /// to [-1, 1], and then the tilt's sign is restored. For example, a curve value of 0.4 at
    /// sensitivity 0.5 gives 0.8, or -0.8 when tilted left.
    /// </summary>
    float AccelerometerSteering()
    {
		if (Input.acceleration.x < 0)
		{
		
		return -Mathf.Clamp(SteeringCurve.Evaluate(System.Math.Abs(Input.acceleration.x)) *(1+(2*DataManager.Instance.persistentObject.steerSensitivity)), -1f, 1f);
		}
		else
		{
		    return Mathf.Clamp(SteeringCurve.Evaluate(System.Math.Abs(Input.acceleration.x)) *(1+(2*DataManager.Instance.persistentObject.steerSensitivity)), -1f, 1f);
		}
    }
}

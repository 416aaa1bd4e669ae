/*
 * Demo scene base: each level load uncaps frame rate, keeps the screen awake and fades in; Escape
 * fades out then loads the menu, and Menu or Return flips the visible flag for subclasses.
 */
using UnityEngine;


public abstract class SS_DemoGUI : MonoBehaviour
{
    public Texture2D Logo;

    protected bool visible = true;


    protected virtual void OnLevelWasLoaded(int level)
    {
        Application.targetFrameRate = 10000;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        SS_CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0.5f);
    }

    protected virtual void OnDestroy()
    {
        // Restores the system sleep timeout that level loading overrode.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    protected virtual void Start()
    {
        useGUILayout = false;
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SS_CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0, () => Application.LoadLevel("SS_Menu"));
        }

        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Return))
        {
            visible = !visible;
        }
    }
}

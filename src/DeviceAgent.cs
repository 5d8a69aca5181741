using UnityEngine;

/*--------------------------------------------------------------------------------------------
README:
This is an agent that keeps track of the active device.
Current settings supported are:
- Resolution type.
- Vibration.
----------------------------------------------------------------------------------------------*/

public class DeviceAgent : MonoBehaviour {

    private static DeviceAgent mInstance = null;
    public static DeviceAgent instance { get { return mInstance; } }
    public enum ResolutionType { LoRes = 0, HiRes = 1, Invalid = 2 };

    /// <summary>
    /// The PlayerPrefs key for the vibration setting. It is stored as an int, where 1 means on.
    /// </summary>
    string vibrateValueString = "Vibrate";
    int vibrateValue;
    ResolutionType currentResolutionType;

    // used to make sure only one instance of the class is created.
    void Awake()
    {
        if (mInstance != null)
        {
            Debug.LogError(string.Format("Only one instance of DeviceAgent allowed! " +
                                         "Destroying:" + this.gameObject.name + ", " +
                                         "Other:" + mInstance.gameObject.name));
            GameObject.Destroy(this.gameObject);
            return;
        }

        mInstance = this;

        // Unity reports 0 when the screen density is unknown. 260 or more counts as HiRes, and
        // any lower value counts as LoRes.
        float dpi = Screen.dpi;
        if (dpi == 0)
            currentResolutionType = ResolutionType.Invalid;
        else
            if (dpi >= 260)
                currentResolutionType = ResolutionType.HiRes;
            else
                currentResolutionType = ResolutionType.LoRes;

    }

    // Use this for initialization
    void Start () 
    {
        // On first run the setting defaults to on and is saved at once. Until Start runs,
        // vibrateValue is 0, so ShouldVibrate returns false.
        if (PlayerPrefs.HasKey(vibrateValueString))
        {
            vibrateValue = PlayerPrefs.GetInt(vibrateValueString);
        }
        else
        {
            vibrateValue = 1;
            updateVibratePref();
        }
    }


    //---
    // Getters
    //---

    public static ResolutionType GetResolutionType()
    {
        if (instance)
            return instance.internalGetResolutionType();

        return DeviceAgent.ResolutionType.Invalid;
    }

    private ResolutionType internalGetResolutionType()
    {
        return currentResolutionType;
    }


    //---
    // other functions.
    //---

    public static void StopVibration()
    {
        if (instance)
            instance.SetVibrateValue(0);
    }

    public static void StartVibration()
    {
        if (instance)
            instance.SetVibrateValue(1);
    }

    private void SetVibrateValue(int newValue)
    {
        // An unchanged value skips the PlayerPrefs write.
        if (vibrateValue == newValue)
            return;

        vibrateValue = newValue;
        updateVibratePref();
    }

    public static bool ShouldVibrate()
    {
        if (instance)
            return instance.internalShouldVibrate();

        // With no agent, the game never vibrates.
        return false;
    }

    private bool internalShouldVibrate()
    {
        return vibrateValue == 1;
    }

    private void updateVibratePref()
    {
        PlayerPrefs.SetInt(vibrateValueString, vibrateValue);
    }
}

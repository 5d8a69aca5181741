using UnityEngine;

/*--------------------------------------------------------------------------------------------
README:
This agent takes care of input handling related to back button and menu button.
----------------------------------------------------------------------------------------------*/

public class AndroidButtonAgent : MonoBehaviour {

    /// <summary>
    /// Single-instance agent that raises events for the Android back and menu keys.
    /// </summary>
    private static AndroidButtonAgent mInstance = null;
    public static AndroidButtonAgent instance { get { return mInstance; } }
    public delegate void BackButtonEventHandler();
    public delegate void MenuButtonEventHandler();
    public event BackButtonEventHandler OnBackButton;
    public event MenuButtonEventHandler OnMenuButton;

    // used to make sure only one instance of the class is created.
    void Awake()
    {
        // A duplicate destroys its whole GameObject, not just this component. The first instance
        // stays registered.
        if (mInstance != null)
        {
            Debug.LogError(string.Format("Only one instance of AndroidButtonAgent allowed! "+
                                         "Destroying:" + this.gameObject.name + ", "+
                                         "Other:" + mInstance.gameObject.name));
            GameObject.Destroy(this.gameObject);
            return;
        }

        mInstance = this;
    }

    // Update is called once per frame
    void Update () {
        // important, don't read any buttons if we don't have to. this prevents mac tv remotes from being read, which 
        // have these values assigned wrongly.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Unity reports the Android back key as Escape. GetKeyDown fires once per press, not
            // while the key is held.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // With no subscriber the event is null, so the press is dropped.
                if (OnBackButton != null)
                    OnBackButton();
            }
            if (Input.GetKeyDown(KeyCode.Menu))
            {
                if (OnMenuButton != null)
                    OnMenuButton();
            }
        }

    }
}

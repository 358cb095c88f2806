/*
 * Switches an environment object, and an optional traffic object, to the state given by
 * enablesEnv, then raises EnvVisible or EnvInvisible for listeners.
 */
using UnityEngine;


public class EnvTrigger : MonoBehaviour
{
    
    public GameObject envToControl;
    public GameObject traffic;
    public bool enablesEnv;
    // Use this for initialization
    void Start()
    {
       
    }

    private void CallEvents()
    {
        if (enablesEnv)
        {
            if(EnvVisible != null)
            {
                EnvVisible();
            }
        }
        else
        {
            if(EnvInvisible != null)
            {
                EnvInvisible();
            }
        }
    }
    public void ProcessEnv()
    {
        
            // Acts only on a real change, so repeated calls neither switch the objects again nor
            // raise the event twice.
            if (envToControl.gameObject.activeSelf != enablesEnv)
            {
                envToControl.gameObject.SetActive(enablesEnv);
            if (traffic)
            {
                traffic.SetActive(enablesEnv);
            }
            CallEvents();
        }
        
    }

    

    public delegate void EnvTriggerDelegate();

    public event EnvTriggerDelegate EnvVisible;
    public event EnvTriggerDelegate EnvInvisible;

}

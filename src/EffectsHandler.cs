/*
 * Schedules weather effects by time. Rain starts after firstRainTimeInMin and repeats every
 * timeToRainInMin, alternating heavy and light, with lightning every 5 seconds while it lasts.
 * Snow repeats every timeToSnowInMin. Each shower is switched off by a delayed stop call once its
 * max duration has passed.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;

public class EffectsHandler : MonoBehaviour {

    public GameObject lightRain, heavyRain, heavySnow;
    public float firstRainTimeInMin = 3f, timeToRainInMin = 12f, maxRainTimeInMin = 3f, timeToSnowInMin = 14f, maxSnowTimeInMin = 1f;
    public ThunderAndLightningScript thunderAndLightening;
    private bool isHeavyRain;

	// Use this for initialization
	void Start () {

        isHeavyRain = true;

        // Minutes become seconds: with the defaults, the first rain comes at 180 s and repeats
        // every 720 s.
        InvokeRepeating("MakeItRain", firstRainTimeInMin * 60f, timeToRainInMin * 60f);
        InvokeRepeating("MakeItSnow", timeToSnowInMin * 60f, timeToSnowInMin * 60f);
    }
	
	void MakeItRain () {

        GameObject rainObj = null;
        if (isHeavyRain)
        {
            rainObj = heavyRain;
        }
        else
        {
            rainObj = lightRain;
        }

        rainObj.SetActive(true);
        // Flipped after starting, so in StopRain a false isHeavyRain means the heavy rain is the
        // one running.
        isHeavyRain = !isHeavyRain;

        Invoke("StopRain", maxRainTimeInMin * 60);
        InvokeRepeating("ShowThunder", 5, 5);
	}

    void StopRain()
    {
        if (!isHeavyRain)
        {
            heavyRain.SetActive(false);
        }
        else
        {
            lightRain.SetActive(false);
        }

        CancelInvoke("ShowThunder");
    }

    void MakeItSnow()
    {
        
            heavySnow.SetActive(true);
        Invoke("StopSnow", maxSnowTimeInMin * 60);
    }

    void StopSnow()
    {
        heavySnow.SetActive(false);
    }

    void ShowThunder()
    {
        thunderAndLightening.CallIntenseLightning();
    }
}

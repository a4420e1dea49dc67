/*
 * Runs an endless day–night loop on a coroutine. After each day it tweens the light forward and
 * switches to the night sky and grey fog. After each night it tweens the light back and restores
 * the day sky and bluish fog.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DayNightChange : MonoBehaviour
{
    public float dayDuration;
    public float nightDuration;
    public float duskDownDuration;

    public TweenColor light;

    public Material daySkyBox;
    public Material nightSkyBox;

    void Start()
    {
        StartCoroutine(UpdateDayNight());
    }

    IEnumerator UpdateDayNight()
    {
        // One full cycle lasts dayDuration + nightDuration + 2 × duskDownDuration seconds.
        while (true)
        {
            yield return new WaitForSeconds(dayDuration);

            light.duration = duskDownDuration;
            light.PlayForward();
            yield return new WaitForSeconds(duskDownDuration);
            // The skybox and fog change only after the light tween has finished, so the sky swaps
            // at the end of dusk.
            RenderSettings.skybox = nightSkyBox;
            RenderSettings.fogColor =
                new Color(110f / 255f, 110f / 255f, 110f / 255f);

            yield return new WaitForSeconds(nightDuration);

            light.duration = duskDownDuration;
            light.PlayReverse();
            yield return new WaitForSeconds(duskDownDuration);
            RenderSettings.skybox = daySkyBox;
            RenderSettings.fogColor =
                new Color(138f / 255f, 170f / 255f, 182f / 255f);
        }
    }

}

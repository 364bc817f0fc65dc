/*
 * Swaps a set of objects for transparent copies and fades those copies when a collider enters or
 * leaves this trigger. On the first entry each object is cloned once and given replacementShader.
 * Entering hides the originals and fades the clones' _Alpha out over 0.35 s. Leaving fades the
 * clones back in, then restores the originals. The two arrays are matched by index.
 */
using UnityEngine;
using System.Collections;

public class SimpleFadeout : MonoBehaviour
{
    private const float FADE_TIME = 0.35f;
    public GameObject[] objectsToFade;
    public Shader replacementShader;
    private GameObject[] _fadeoutObjects;

    private void HideObjects()
    {
        for (int i = 0; i < objectsToFade.Length; i++)
        {
            objectsToFade[i].renderer.enabled = false;

            _fadeoutObjects[i].renderer.enabled = true;
            _fadeoutObjects[i].renderer.material.SetFloat("_Alpha", 1f);
        }
        // Started by name so that OnTriggerExit can stop it with StopCoroutine(string).
        StartCoroutine("FadeoutLoop");
    }

    private IEnumerator FadeoutLoop()
    {
        float startTime = Time.time;
        float t = 0;
        // t is elapsed time over FADE_TIME, so the result does not depend on frame rate: 0.175 s
        // in, alpha is 0.5.
        while (t < 1)
        {
            float dur = Time.time - startTime;
            t = dur / FADE_TIME;
            for (int i = 0; i < _fadeoutObjects.Length; i++)
            {
                _fadeoutObjects[i].renderer.material.SetFloat("_Alpha", 1f - t);
            }

            yield return new WaitForSeconds(0);
        }
        for (int i = 0; i < _fadeoutObjects.Length; i++)
        {
            _fadeoutObjects[i].renderer.enabled = false;
        }
    }

    private IEnumerator FadeinLoop()
    {
        // Starts from alpha 0, whatever level the fade-out had reached.
        for (int i = 0; i < _fadeoutObjects.Length; i++)
        {
            _fadeoutObjects[i].renderer.enabled = true;
        }
        float startTime = Time.time;
        float t = 0;
        while (t < 1)
        {
            float dur = Time.time - startTime;
            t = dur / FADE_TIME;
            for (int i = 0; i < _fadeoutObjects.Length; i++)
            {
                _fadeoutObjects[i].renderer.material.SetFloat("_Alpha", t);
            }

            yield return new WaitForSeconds(0);
        }
        ShowObjects();
    }

    void OnTriggerEnter(Collider col)
    {
        // Stopping the fade-in first keeps it from calling ShowObjects after the objects have been
        // hidden again.
        StopCoroutine("FadeinLoop");
        if (_fadeoutObjects == null)
        {
            _fadeoutObjects = new GameObject[objectsToFade.Length];
            for (int i = 0; i < objectsToFade.Length; i++)
            {
                _fadeoutObjects[i] = Instantiate(objectsToFade[i]) as GameObject;
                _fadeoutObjects[i].renderer.material.shader = replacementShader;
            }
        }
        HideObjects();
    }

    void OnTriggerExit(Collider col)
    {
        StopCoroutine("FadeoutLoop");
        StartCoroutine("FadeinLoop");
    }

    private void ShowObjects()
    {
        for (int i = 0; i < objectsToFade.Length; i++)
        {
            objectsToFade[i].renderer.enabled = true;
            _fadeoutObjects[i].renderer.enabled = false;
        }
    }
}

/*
 * Fades a black overlay to clear over a given number of seconds, lowering its alpha once per
 * frame. Instance holds the last fader to wake.
 */
using System.Collections;
using UnityEngine;

namespace Nuro.Utils;

public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance { get; private set; }

    private void Awake() => Instance = this;

    public void FadeFromBlack(float seconds) => StartCoroutine(Fade(seconds));

    private IEnumerator Fade(float seconds)
    {
        Material overlay = GetComponent<Renderer>().material;
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            overlay.SetColor("_Color", new Color(0, 0, 0, 1 - time / seconds));
            yield return null;
        }
        // The loop's last frame stops short of zero alpha, so this sets it exactly. With zero or
        // fewer seconds, only this line runs.
        overlay.SetColor("_Color", new Color(0, 0, 0, 0));
    }
}

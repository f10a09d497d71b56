/*
 * Lights or darkens a lamp each frame by writing the emission color of its renderer: one of four
 * fixed colors chosen by lightColor while on, black otherwise.
 */
using UnityEngine;

public class ButtonLamp : MonoBehaviour
{

    public bool on = false;

    public Transform lamp;


    public enum eColor
    {
        Red,
        Yellow,
        Green,
        Blue
    }

    public eColor lightColor = eColor.Red;

    /// <summary>
    /// Cached in Start from lamp, so lamp must be assigned by the time Start runs.
    /// </summary>
    private Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = lamp.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {   
        // The emission is rewritten every frame, so a change to on or lightColor made by another
        // script, such as ControlAnimateLights, shows on the next frame.
        if (on)
        {
            switch (lightColor)
            {
                case eColor.Red: //red color
                    rend.material.SetColor("_EmissionColor", new Color(1f, 0f, 0.02f, 1f));
                    break;
                case eColor.Yellow: //yellow color
                    rend.material.SetColor("_EmissionColor", new Color(1f, 0.65f, 0f, 1f));
                    break;
                case eColor.Green: //green color
                    rend.material.SetColor("_EmissionColor", new Color(0.15f, 1f, 0f, 1f));
                    break;
                case eColor.Blue: //blue color
                    rend.material.SetColor("_EmissionColor", new Color(0f, 0.33f, 1f, 1f));
                    break;
            }
        }
        else 
        {
            rend.material.SetColor("_EmissionColor", new Color(0, 0, 0,0));
        }
    }
}

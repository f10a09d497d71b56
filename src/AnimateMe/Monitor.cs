/*
 * Each frame shows one tile of the screen texture with strong emission while on, or one fixed tile
 * with dim emission while off.
 */
using UnityEngine;

public class Monitor : MonoBehaviour
{

    public int screenImage = 0;

    public bool on = false;

    public Transform screen;

    
    private Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = screen.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {   
        if (on)
        {
            rend.material.SetColor("_EmissionColor", new Color(1.517f, 1.517f, 1.517f, 1f));
            // The tiles form a 4-by-4 grid of quarter steps, with column screenImage%4 and row
            // screenImage/4; for screenImage 6 the offset is (0.5, 0.25).
            rend.material.SetTextureOffset("_MainTex", new Vector2(0.25f*(screenImage%4), 0.25f*(screenImage/4)));
        }
        else 
        {
            rend.material.SetColor("_EmissionColor", new Color(0.3f, 0.3f, 0.3f, 0.3f));
            rend.material.SetTextureOffset("_MainTex", new Vector2(0,0.5f));
        }
    }
}

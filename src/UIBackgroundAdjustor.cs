/*
 * On Start, scales a background sprite to the size reported by the main camera's CameraAdapter. It
 * scales the given SpriteRenderer's transform, or this object's own, and the fitter chooses width,
 * height, larger, smaller or independent axes.
 */
using UnityEngine;
using QuabeRex;

public class UIBackgroundAdjustor : MonoBehaviour
{
    Rect cameraSize;
    [SerializeField]
    FitterPattern fitter;
    [SerializeField]
    SpriteRenderer spriteBg;
    [SerializeField]
    Transform transformBg;
	// Use this for initialization
	void Start () 
    {
		cameraSize = Camera.main.GetComponent<CameraAdapter>().cameraSize;
        if (spriteBg == null)
        {
            spriteBg = this.GetComponent<SpriteRenderer>();
            transformBg = this.transform;

        }
        else
        {
            transformBg = spriteBg.transform;
        }
        SetBackgroundSize();
	}

    void SetBackgroundSize()
    {      
        float bgWidth = spriteBg.bounds.size.x;
        float bgHeight = spriteBg.bounds.size.y;
        // Bounds already include the current scale, so multiplying by localScale gives the scale
        // that makes the sprite as wide as the camera. For example, bounds 5 at scale 1 with
        // camera width 10 gives 2.
        float wScale = (transformBg.localScale.x * cameraSize.width) / bgWidth;
        float hScale = (transformBg.localScale.y*cameraSize.height) / bgHeight;
        Vector3 sacle = Vector3.zero;

        if (fitter == FitterPattern.Default || fitter == FitterPattern.Width)
        {
            sacle = new Vector3(wScale, wScale, 1);
        }
        else if (fitter == FitterPattern.Max)
        {
            // Max covers the whole camera and may crop; Min fits entirely inside; Full stretches
            // each axis separately.
            sacle = new Vector3(Mathf.Max(wScale, hScale), Mathf.Max(wScale, hScale), 1);
            
        }
        else if (fitter == FitterPattern.Min)
        {
            sacle = new Vector3(Mathf.Min(wScale, hScale), Mathf.Min(wScale, hScale), 1);
        }
        else if (fitter == FitterPattern.Height)
        {
            sacle = new Vector3(hScale, hScale, 1);
        }
        else if (fitter == FitterPattern.Full)
        {
            sacle = new Vector3(wScale, hScale, 1);
        }


        transformBg.localScale = sacle;
    }
}

/*
 * Drives the "_Whitener" float of this object's Image material, clamped to 0..1. Changes to
 * whiteValue are pushed on the first frame they differ from the last pushed value. The
 * per-instance material copy is destroyed with the component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]

public class SpriteWhiteAnimController : MonoBehaviour
{
    public Material whitenerMaterial;
    public float whiteValue;

    Image img;

    float previousWhiteValue = -1;
    void Awake()
    {
        img = GetComponent<Image>();
        // A copy keeps the float change from reaching other Images that share whitenerMaterial.
        img.material = new Material(whitenerMaterial);
        img.material.SetFloat("_Whitener", Mathf.Clamp01(whiteValue));
        previousWhiteValue = whiteValue;
    }

    void Update()
    {
        if(whiteValue != previousWhiteValue)
        {
            SetWhiteValue(whiteValue);
            previousWhiteValue = whiteValue;
        }
    }

    void OnDestroy()
    {
        // The copy made in Awake belongs to this image alone.
        Destroy(img.material);
    }

    public void SetWhiteValue(float value)
    {
        // materialForRendering picks up a material that modifier components such as masks
        // substitute for img.material.
        img.materialForRendering.SetFloat("_Whitener", Mathf.Clamp01(value));
    }

    public void SetMaterialColored()
    {
        SetWhiteValue(0);
    }

    public void SetMaterialWhite()
    {
        SetWhiteValue(1);
    }

    public void ChangeWhite()
    {
        SetWhiteValue(whiteValue);
    }
}

using UnityEngine;
using UnityEngine.UI;

//pour le bouton invisible: permet de différencier les parties transparentes et affichées des boutons.
[RequireComponent(typeof(Image))]
public class ImageAlphaThreshold : MonoBehaviour
{
    public float alphaHitTestMinimumThreshold = 0.5f;
    private Image image;

    /// <summary>
    /// Clicks on pixels whose alpha is below the threshold pass through. Unity needs the sprite
    /// texture to be readable for this.
    /// </summary>
    void Start()
    {
        if (!image)
        {
            image = GetComponent<Image>();
        }

        image.alphaHitTestMinimumThreshold = alphaHitTestMinimumThreshold;
    }
}

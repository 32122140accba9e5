// Stand-in for UnityEngine's CanvasGroup: alpha, interactable and blocksRaycasts for a UI subtree.
// Button and Toggle read interactable on every group above them.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

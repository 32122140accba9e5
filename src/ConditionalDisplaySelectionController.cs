/*
 * Enables at most one object, the highest-priority one whose conditions pass, and disables the
 * rest. Test walks the array from last to first, so later entries win. Once one passes, every
 * earlier entry is switched off without being tested. If none pass, all are disabled, and an entry
 * with null conditions always passes.
 */
using UnityEngine;

public class ConditionalDisplaySelectionController : MonoBehaviour
{
    [System.Serializable]
    public class ConditionalObject
    {
        public GameObject gameObject;
        [Tooltip("Au moins UNE des listes de conditions doit etre remplie pour etre activé")]
        public ConditionalDisplayController.ExclusiveCondition conditions;

        public bool TestCondition()
        {
            if (conditions == null)
            {
                return true;
            }

            return conditions.TestCondition();
        }

    }

    [Tooltip("Priorité maximum en pied de liste")]
    public ConditionalObject[] objects;

    void Start()
    {
        Test();
    }

    public void Test()
    {
        if (objects == null || objects.Length == 0)
        {
            return;
        }

        bool done = false;
        for (int i= objects.Length-1; i >= 0; i--)
        {
            if (!done && objects[i].TestCondition())
            {
                done = true;
                objects[i].gameObject.SetActive(true);
            }
            else
            {
                objects[i].gameObject.SetActive(false);
            }
        }
    }

}

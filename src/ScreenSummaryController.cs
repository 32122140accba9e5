using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using Sirenix.OdinInspector;

//manages all the Chapters with a special case if a screen was never completed (see in Chapter)
public class ScreenSummaryController : MonoBehaviour
{
    public Chapter[] chapters;
    public SummaryChapterController chapterPrefab;

    [FoldoutGroup("structure")]
    public Transform chaptersContainer;

    /// <summary>
    /// WasWatched reads PlayerManager.instance, so the loop waits until it exists.
    /// </summary>
    IEnumerator Start()
    {
        //on attend que le PlayerManager soit instantié
        while (PlayerManager.instance == null)
            yield return null;
        //on calcule les disponibilités de screens
        bool unlock = true;
        foreach (Chapter c in chapters)
        {
            //si la référence controller n'est pas nulle
            if (c.controller != null)
            {
                //calcul des screens disponibles
                //si tous les screens sont finis on active la totalité du chapitre
                if (c.WasComplete())
                {
                    unlock = true;
                    c.controller.SetInteractable(true);
                }
                //sinon si il ne faut pas activer que les screens terminés, on active le chapitre
                else if (c.alwaysEnabled)
                {
                    c.controller.SetInteractable(true);
                    unlock = false;
                }
                //sinon on gere les boutons des screens
                else
                {
                    //si on vient de passer un bloc accessible, on peut déverouiller les screens du bloc courant
                    if (unlock)
                    {
                        unlock = false;
                        c.controller.SetInteractable(true);
                    }
                    else
                    {
                        c.controller.SetInteractable(false);
                    }
                }
            }
        }
    }

    [Button]
    public void Set()
    {
        foreach (Chapter c in chapters)
        {
            //si la référence controller est nulle, on la crée
            if (c.controller == null)
            {
                //l'instantie en tant qu'enfant du container
                c.controller = Instantiate(chapterPrefab, chaptersContainer, false);
            }
            //on donne les parametres
            c.controller.Set(c);
            //on range le chapitre au bon endroit
            c.controller.transform.SetAsLastSibling();
        }
    }

    [Serializable]
    public class Chapter
    {
        public string title;
        public bool alwaysEnabled;
        public Screen[] screens;

        //référence au controller
        public SummaryChapterController controller;

        //vérifie si le chapitre a été complété ou non
        public bool WasComplete()
        {
            for (int i = screens.Length-1; i >= 0; i--)
            {
                if (screens[i].screenReference != null)
                    return screens[i].WasWatched();
            }
            Debug.LogError("all references in the chapter are null.. chapter: "+title);
            return true;
        }

        /// <summary>
        /// New Screen objects are made, so controller links are not carried into the copy. Asset
        /// references are shared.
        /// </summary>
        public Chapter(Chapter copy)
        {
            title = copy.title;
            alwaysEnabled = copy.alwaysEnabled;
            screens = new Screen[copy.screens.Length];
            for (int i = 0; i < screens.Length; i++)
            {
                screens[i] = new Screen(copy.screens[i]);
            }
        }
    }

    [Serializable]
    public class Screen
    {
        public AssetReferenceGameObject screenReference;
        public string title;
        public bool alwaysEnabled;

        //référence au controller
        public SummaryScreenController controller;

        //vérifie si le screen a été lance au moins une fois
        public bool WasWatched()
        {
            if(screenReference == null)
            {
                Debug.LogError("screen references is null. screen: " + title);
                return true;
            }
            return PlayerManager.instance.IsScreenWatched(screenReference.AssetGUID);
        }

        public Screen(Screen copy)
        {
            title = copy.title;
            alwaysEnabled = copy.alwaysEnabled;
            screenReference = copy.screenReference;
        }
    }
}

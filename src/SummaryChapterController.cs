using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class SummaryChapterController : MonoBehaviour
{
    public SummaryScreenController screenPrefab;

    //les infos à relier dans l'editeur
    [FoldoutGroup("structure")]
    public Transform screensContainer;
    [FoldoutGroup("structure")]
    public Text chapterTitle;
    [FoldoutGroup("structure")]
    public CanvasGroup canvasGroup;

    //les données du chapitre
    public ScreenSummaryController.Chapter chapter;

    /// <summary>
    /// The title field holds a TextManager key, resolved here.
    /// </summary>
    void Awake()
    {
        chapterTitle.text = TextManager.GetValue(chapter.title);
    }

    /// <summary>
    /// Same unlock chain as the chapters, per screen, but unlock starts false. With S1 watched and
    /// S2 and S3 not, S1 and S2 open and S3 stays locked. An unwatched first screen stays locked
    /// unless it is alwaysEnabled.
    /// </summary>
    IEnumerator Start()
    {
        //on attend que le PlayerManager soit instantié
        while (PlayerManager.instance == null)
            yield return null;
        //calcul des screens disponibles
        bool unlock = false;
        foreach (ScreenSummaryController.Screen s in chapter.screens)
        {
            if (s.controller != null)
            {
                // Screens without a reference are always locked.
                if (s.screenReference == null)
                {
                    s.controller.SetInteractable(false);
                }
                //si il a été lu, alors il est forcement accessible
                else if (PlayerManager.instance.IsScreenWatched(s.screenReference.AssetGUID))
                {
                    unlock = true;
                    s.controller.SetInteractable(true);
                }
                //sinon on gere les boutons des screens
                else
                {
                    //si il faut pas decompter les screens à faire
                    if (s.alwaysEnabled)
                    {
                        s.controller.SetInteractable(true);
                        unlock = false;
                    }
                    //sinon 
                    else
                    {
                        //si on vient de passer un bloc accessible, on peut déverouiller les screens du bloc courant
                        if (unlock)
                        {
                            unlock = false;
                            s.controller.SetInteractable(true);
                        }
                        else
                        {
                            s.controller.SetInteractable(false);
                        }
                    }
                }
            }
        }
    }

    public void SetInteractable(bool value)
    {
        canvasGroup.interactable = value;
    }

    /// <summary>
    /// Works on a copy, so the screen controllers created in Set are attached to this copy and not
    /// to the summary's data.
    /// </summary>
    internal void Set(ScreenSummaryController.Chapter chapter)
    {
        this.chapter = new ScreenSummaryController.Chapter(chapter);
        Set();
    }

    [Button]
    public void Set()
    {
        //nettoyage si besoin
        foreach (Transform child in screensContainer)
        {
            if (Application.isPlaying)
                Destroy(child.gameObject);
            else
                DestroyImmediate(child.gameObject);
        }
        //on instancie les controller de screen
        foreach (ScreenSummaryController.Screen s in chapter.screens)
        {
            //si la référence controller est nulle, on la crée
            if (s.controller == null)
            {
                //l'instantie en tant qu'enfant du container
                s.controller = Instantiate(screenPrefab, screensContainer, false);
            }
            //on donne les parametres
            s.controller.Set(s);
        }
    }
}

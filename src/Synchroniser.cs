using UnityEngine;
using UnityEngine.Events;

//donne une action simple : attend l'appel de la fonction qu'il faut avant d'appeler
//son unityEvent synchronisé, par exemple son OnSynced peut declancher des fonctions dans l'espace d'event des unityEvents
public class Synchroniser : MonoBehaviour
{
    public int nSync = 2;
    public UnityEvent onSynced;

    int syncs;

    /// <summary>
    /// Fires on the nSync-th call and on every call after it, because the counter is never reset.
    /// With nSync 2, the second and third calls both fire.
    /// </summary>
    public void Sync()
    {
        syncs++;
        if (syncs >= nSync)
            onSynced.Invoke();
    }
}

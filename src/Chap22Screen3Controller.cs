/*
 * Fills seven buttons with folder icons and titles, then opens one folder at a time. DisplayFolder
 * records the index, plays its voices, fills the folder panel and swaps the instruction objects.
 * FolderSeenAnim swaps them back and marks that folder's button done. Completion is checked only
 * in FolderSeenAnim, by comparing the count of distinct opened indices with the folder count.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Seven topic folders. Opening one plays its voices and hides the button panel until
/// `FolderSeenAnim` brings the panel back, and raises `onAllScreenWatched` once every folder has been seen.
/// </summary>
public class Chap22Screen3Controller : MonoBehaviour
{
    [System.Serializable]
    public class Folder
    {
        public Sprite icon;
        public string title;
        public string description;

        public VoiceOver[] voiceOvers;
    }

    [System.Serializable]
    public class DisplayBtn
    {
        public Image image;
        public Text text;
        public Animator IsDone;

        public void Set(Folder folder)
        {
            image.sprite = folder.icon;
            text.text = TextManager.GetValue(folder.title);
        }
    }


    public Folder[] folders;
    public List<DisplayBtn> Boutons = new List<DisplayBtn> ();      

    public GameObject buttonsPanel;
    public GameObject animPanel;
    public VoiceOverController voiceController;


    public GameObject folderPanel;
    public GameObject closeFolderButton;
    public Image folderIconDisplay;
    public Text folderTitleDisplay;
    public Text folderDescriptionDisplay;

	public GameObject consigneGlobale = null;
	public GameObject consigneDossierOuvert = null;

    bool wasActualFolderSeenBefore = false;

    public UnityEvent onAllScreenWatched;

    /// <summary>
    /// Distinct folder indices opened so far; a folder opened twice counts once.
    /// </summary>
    private List<int> watched = new List<int>();

    public int currentIndex;


	void Awake ()
    {
        buttonsPanel.SetActive(true);

        // Both Boutons and folders need at least seven entries or Awake throws; any extra entries
        // are left unset.
        Boutons[0].Set(folders[0]);
        Boutons[1].Set(folders[1]);
        Boutons[2].Set(folders[2]);
        Boutons[3].Set(folders[3]);
        Boutons[4].Set(folders[4]);
        Boutons[5].Set(folders[5]);
        Boutons[6].Set(folders[6]);


    }
    


    public void DisplayFolder(int index)
    {
        // Only the first opening of a folder is recorded and clears wasActualFolderSeenBefore;
        // reopening leaves the flag as it was.
        if(!watched.Contains(index))
        {
                watched.Add(index);
                wasActualFolderSeenBefore = false;
        }
		// currentIndex tells FolderSeenAnim which button to mark done, so DisplayFolder must run
		// before that call.
		currentIndex = index;
			voiceController.SetNewVoices(folders[index].voiceOvers);
			voiceController.PlayNextVoice();

		
		folderIconDisplay.sprite = folders[index].icon;
		folderTitleDisplay.text = TextManager.GetValue(folders[index].title);
		folderDescriptionDisplay.text = TextManager.GetValue(folders[index].description);

        folderPanel.SetActive(true);
        closeFolderButton.SetActive(true);

		consigneDossierOuvert.SetActive (true);
		consigneGlobale.SetActive (false);

		buttonsPanel.SetActive (false);
    }

    public void FolderSeenAnim()
    {
        wasActualFolderSeenBefore = true;
        consigneDossierOuvert.SetActive(false);
        consigneGlobale.SetActive(true);
        buttonsPanel.SetActive(true);
        Boutons[currentIndex].IsDone.SetTrigger("IsDone");

        // The check runs on every call, so once all folders have been opened, each later
        // FolderSeenAnim raises onAllScreenWatched again.
        if (watched.Count == folders.Length)
        {
            onAllScreenWatched.Invoke();
        }
    }
}

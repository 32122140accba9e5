/*
 * Menu button handlers: saving activates saveDone or saveError according to StartSaveData's
 * result, and Quit loads the "MainMenu" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

public class UIMenuManager : MonoBehaviour
{
    public GameObject saveDone;
    public GameObject saveError;
    
    const string menuSceneName = "MainMenu";

    public void StartSaveGame(){
        if(SaveDataManager.instance.StartSaveData()){
            saveDone.SetActive(true);
        }else{
            saveError.SetActive(true);
        }
    }

    public void Quit()
    {
        SceneManager.LoadScene(menuSceneName);
    }
}

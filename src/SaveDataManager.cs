/*
 * Persists the game to three BinaryFormatter files under Application.persistentDataPath:
 * SavesInfos.asf for the run's progress, config.asf for volume and language settings, and
 * GlobalInfos.asf for per-action counters kept apart from the progress file. StartSaveData copies
 * PlayerManager's state into a UserSaveDatas and writes it; LoadSaveData reads it back, pushes it
 * into PlayerManager.Load and loads the saved scene. Every read installs SaveDataBinder, which
 * refuses any type outside a fixed list, while writes use a plain formatter.
 * TestSaveDatasExistence creates default files when absent, and LoadBaseSaveDatas reads all three
 * without touching the player or scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Serialization;

public class SaveDataManager : MonoBehaviour
{
    
    public static SaveDataManager instance;

    /// <summary>
    /// Becomes true after LoadSaveData or a successful CreateSaveData, whether or not a save file
    /// was found.
    /// </summary>
    public static bool initialized = false;
    
    
    [Serializable]
    public class UserConfigData
    {
        public float musicVolume = 1;
        public float voiceVolume = 1;
        public float effectsVolume = 1;
        public int language = 0;
    }
    
    [Serializable]
    public class UserSaveDatas
    {
        public string screenID;
        /// <summary>
        /// Scene loaded by LoadSaveData when no other name was stored.
        /// </summary>
        public string sceneName                         = "InGame";
        /// <summary>
        /// Left null by the default constructor; CreateSaveData and StartSaveData fill these
        /// arrays, which PlayerManager.Load needs non-null.
        /// </summary>
        public int[]  actionsMade;
        public int[] dailyActionsMade;
        public string[] screenWatched;
        public Dictionary<int, int> counters = new Dictionary<int, int>();
        public Dictionary<string, float> playerAnswers = new Dictionary<string, float>();
        public bool subsEnabled = true;
    }

    [Serializable]
    public class GlobalSaveDatas
    {
        [ShowInInspector]
        public Dictionary<int, int> counters = new Dictionary<int, int>();
    }

    /// <summary>
    /// Limits deserialization to the save classes and the primitive, array and dictionary types
    /// they contain; Dictionary serializes its entries as a KeyValuePair array plus its comparer,
    /// which is why those types are listed.
    /// </summary>
    private class SaveDataBinder : SerializationBinder
    {
        private static readonly HashSet<Type> allowedTypes = new HashSet<Type>
        {
            typeof(UserSaveDatas),
            typeof(UserConfigData),
            typeof(GlobalSaveDatas),
            typeof(Dictionary<int, int>),
            typeof(Dictionary<string, float>),
            typeof(KeyValuePair<int, int>),
            typeof(KeyValuePair<int, int>[]),
            typeof(KeyValuePair<string, float>),
            typeof(KeyValuePair<string, float>[]),
            EqualityComparer<int>.Default.GetType(),
            EqualityComparer<string>.Default.GetType(),
            typeof(int[]),
            typeof(string[]),
            typeof(string),
            typeof(int),
            typeof(float),
            typeof(bool)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the name and throws SerializationException for anything unknown or not in
            // the set, so Deserialize fails instead of creating that object.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !allowedTypes.Contains(type))
                throw new SerializationException("Unexpected type in save data: " + typeName);
            return type;
        }
    }
    

    public bool                forceResetOfSaveData;
    [ReadOnly] public UserSaveDatas currentSaveDatas;
    [ReadOnly] public GlobalSaveDatas globalSaveDatas;
    bool                        saveDataLoaded;
    const int                         nSaveDatas = 1;
    
    public static UserConfigData userconfigData;

    void Awake()
    {
        // Only the first instance survives; it also starts userconfigData at defaults, which the
        // file writers use until config.asf is read.
        if (instance != null)
        {
            Destroy(this.gameObject);
        } else {
            instance = this;

            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);

            userconfigData = new UserConfigData();
        }
    }

    public bool loadSaveDataAtStart = false;

    private void Start()
    {
        // With loadSaveDataAtStart set, an existing save is restored and its scene loaded as soon
        // as the game starts.
        if (loadSaveDataAtStart)
            LoadSaveData();
    }

    public void TestSaveDatasExistence()
    {
        // Writes default files only when missing or when forceResetOfSaveData is set, in which
        // case existing progress, config and global counters are replaced.
        if (File.Exists(Application.persistentDataPath + "/SavesInfos.asf") == false || forceResetOfSaveData)
        {
            Debug.Log("creating base save data file");
            
            currentSaveDatas = new UserSaveDatas();
                
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/SavesInfos.asf", FileMode.OpenOrCreate);
            bf.Serialize(file, currentSaveDatas);
            file.Close();
        }
        
        if (File.Exists(Application.persistentDataPath + "/config.asf") == false || forceResetOfSaveData)
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/config.asf", FileMode.OpenOrCreate);
            // Uses whatever userconfigData holds, which after Awake means the defaults.
            bf.Serialize(file, userconfigData);
            file.Close();
        }
        
        if (File.Exists(Application.persistentDataPath + "/GlobalInfos.asf") == false || forceResetOfSaveData)
        {
            Debug.Log("creating global save data file");
            
            globalSaveDatas = new GlobalSaveDatas();
                
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/GlobalInfos.asf", FileMode.OpenOrCreate);
            bf.Serialize(file, globalSaveDatas);
            file.Close();
        }
    }

    /// <summary>
    /// Fills the fields from disk without calling PlayerManager.Load or loading a scene, and leaves
    /// saveDataLoaded unchanged.
    /// </summary>
    public void LoadBaseSaveDatas()
    {
        if (File.Exists(Application.persistentDataPath + "/SavesInfos.asf"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/SavesInfos.asf", FileMode.OpenOrCreate);
            currentSaveDatas = (UserSaveDatas) bf.Deserialize(file);
            file.Close();
        }

        
        if (File.Exists(Application.persistentDataPath + "/config.asf"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/config.asf", FileMode.OpenOrCreate);
            userconfigData = (UserConfigData) bf.Deserialize(file);
            file.Close();
        }
        
        if (File.Exists(Application.persistentDataPath + "/GlobalInfos.asf"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/GlobalInfos.asf", FileMode.OpenOrCreate);
            globalSaveDatas = (GlobalSaveDatas) bf.Deserialize(file);
            file.Close();
        }
    }
    
    /// <summary>
    /// Starts a new run: the parameter is stored as sceneName with empty progress, written out and
    /// then loaded through LoadSaveData, which loads that scene. Any exception returns false
    /// without logging.
    /// </summary>
    public bool CreateSaveData(string screenId)
    {
        try
        {
            currentSaveDatas = new UserSaveDatas
            {
                sceneName          = screenId,
                screenID           = "",
                actionsMade        = new int[0],
                dailyActionsMade   = new int[0],
                screenWatched      = new string[0]
            };
        
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/SavesInfos.asf", FileMode.OpenOrCreate))
                bf.Serialize(file, currentSaveDatas);
        
            Debug.Log("Save data complete");
            
            instance.LoadSaveData();
            initialized = true;
            return true;

        }
        catch (Exception e)
        {
            return false;
        }
    }
    
    public bool StartSaveData()
    {

        try
        {
            // Snapshot of the current screen and active scene; the arrays start empty so the save
            // stays loadable when PlayerManager is absent.
            currentSaveDatas = new UserSaveDatas
            {
                screenID           = GameScreensManager.instance.GetScreenId(),
                sceneName          = SceneManager.GetActiveScene().name,
                actionsMade        = new int[0],
                dailyActionsMade   = new int[0],
                screenWatched      = new string[0]
            };

            if (PlayerManager.instance != null)
            {
                currentSaveDatas.subsEnabled = PlayerManager.instance.subsEnabled;

                currentSaveDatas.actionsMade = PlayerManager.instance.actionsMade.ToArray();

                currentSaveDatas.dailyActionsMade = PlayerManager.instance.dailyActionsMade.ToArray();

                currentSaveDatas.screenWatched = PlayerManager.instance.screensWatched.ToArray();

                // Copied entry by entry into the new object's own dictionaries; Add cannot collide
                // since they start empty and the source keys are unique.
                foreach(KeyValuePair<int, int> q in PlayerManager.instance.counters)
                {
                    currentSaveDatas.counters.Add(q.Key, q.Value);
                }
            
                foreach(KeyValuePair<string, float> q in PlayerManager.instance.playerAnswers)
                {
                    currentSaveDatas.playerAnswers.Add(q.Key, q.Value);
                }
            }

            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/SavesInfos.asf", FileMode.OpenOrCreate))
                bf.Serialize(file, currentSaveDatas);

            Debug.Log("Save data complete");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Counts start at 1 here, so the second call for an action stores 2; the whole file is
    /// rewritten on every call, and any exception is swallowed.
    /// </summary>
    public void IncreaseGlobalCounter(ActionData data)
    {
        // Returns without counting while globalSaveDatas is null.
        if (globalSaveDatas == null)
            return;
        
        try
        {
                         
            if (globalSaveDatas.counters.ContainsKey(data.id))
            {
                globalSaveDatas.counters[data.id]++;
            }
            else
            {
                globalSaveDatas.counters.Add(data.id, 1);
            }

            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream file = File.Open(Application.persistentDataPath + "/GlobalInfos.asf", FileMode.OpenOrCreate))
                bf.Serialize(file, globalSaveDatas);

            Debug.Log("Save data complete");
        }
        catch
        {

        }
    }

    public void LoadSaveData()
    {
        if (File.Exists(Application.persistentDataPath + "/SavesInfos.asf"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using (FileStream file = File.Open(Application.persistentDataPath + "/SavesInfos.asf", FileMode.Open))
                currentSaveDatas = (UserSaveDatas) bf.Deserialize(file);
            
            // Marks the data for a single read by GetCurrentSaveInfos.
            saveDataLoaded = true;
            
            // Requires PlayerManager.instance to exist; its state is replaced before the scene
            // changes.
            PlayerManager.instance.Load(currentSaveDatas);
            
            LoadingScreenManager.DisplayPanel(true);
            SceneManager.LoadScene(currentSaveDatas.sceneName);
        }
        // Set even when no save file exists, so it records that a load was attempted.
        initialized = true;
    }


    /// <summary>
    /// Deletes only the progress file; config.asf and GlobalInfos.asf stay.
    /// </summary>
    public void EraseSaveData(int index)
    {
        if (File.Exists(Application.persistentDataPath + "/SavesInfos.asf"))
        {
            File.Delete(Application.persistentDataPath + "/SavesInfos.asf");
        }
    }

    /// <summary>
    /// Hands out the loaded data once; later calls, or calls before a load, get a new default
    /// object whose arrays are null.
    /// </summary>
    public UserSaveDatas GetCurrentSaveInfos()
    {
        if (saveDataLoaded)
        {
            saveDataLoaded = false;
            return currentSaveDatas;
        }
        else
        {
            return new UserSaveDatas();
        }
    }

    /// <summary>
    /// Static, so callable without an instance; writes the current userconfigData over config.asf.
    /// </summary>
    public static void SaveConfig()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/config.asf", FileMode.OpenOrCreate);
        bf.Serialize(file, userconfigData);
        file.Close();
    }

}

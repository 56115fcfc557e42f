/*
 * Keeps one instance alive across scenes that holds the save flags, the stands deck and the sprite
 * collections. On the first Awake it selects the first sprite of each collection, then overwrites
 * saveData from save.json in the persistent data folder if that file exists. On quit it writes
 * saveData back as indented JSON. Only SaveData's fields reach the file, so the deck, the
 * collections and the selections live in memory alone and start again from their scene values on
 * each launch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;

namespace Com.BriroRex.Titan.Save
{
    /// <summary>
    /// What is written to the save file.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public bool passedTuto;
    }

    /// <summary>
    /// Persistent singleton holding the save and the player's collections. The save is read from
    /// the data folder when it wakes and written when the application quits.
    /// </summary>
    public class SaveManager : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// The file sits directly in Application.persistentDataPath; SavePath joins the two on
        /// every access.
        /// </summary>
        private const string SAVE_FILE_NAME = "save.json";

        public static SaveManager Instance { get; private set; }

        public SaveData saveData = new SaveData();

        [Header("Profile")]
        public string SelectName = "Player";

        [Header("Stands")]
        public List<CardItem> standsDeck = new List<CardItem>();

        [Header("Collections")]
        public List<Sprite> collectionStar = new List<Sprite>();
        public List<Sprite> collectionSun = new List<Sprite>();
        public List<Sprite> collectionMoon = new List<Sprite>();
        public List<Sprite> collectionCloud = new List<Sprite>();
        public List<Sprite> avatars = new List<Sprite>();
        public List<Sprite> avatarFrames = new List<Sprite>();

        #endregion

        #region Properties

        public Sprite SelectedStarSkin { get; set; }
        public Sprite SelectedSunSkin { get; set; }
        public Sprite SelectedMoonSkin { get; set; }
        public Sprite SelectedCloudSkin { get; set; }
        public Sprite SelectedAvatar { get; set; }
        public Sprite SelectedAvatarFrame { get; set; }

        private string SavePath => Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME);

        #endregion

        #region Methods

        private void Awake()
        {
            // A second copy, for example from reloading a scene that contains one, destroys itself
            // before touching Instance. Its OnDestroy then leaves the first copy registered.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Each selection starts on the first of its collection, the slot the collection tabs highlight.
            SelectedStarSkin = First(collectionStar);
            SelectedSunSkin = First(collectionSun);
            SelectedMoonSkin = First(collectionMoon);
            SelectedCloudSkin = First(collectionCloud);
            SelectedAvatar = First(avatars);
            SelectedAvatarFrame = First(avatarFrames);

            // Load runs after the selections are set, so it can only change saveData. The
            // selections come from the lists alone.
            Load();
        }

        private static Sprite First(List<Sprite> pCollection)
        {
            // An empty collection gives a null selection instead of an index error.
            return pCollection.Count > 0 ? pCollection[0] : null;
        }

        public void Load()
        {
            if (File.Exists(SavePath))
            {
                // FromJsonOverwrite only writes the keys present in the file. A field missing from
                // an older save keeps the default from new SaveData().
                JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), saveData);
            }
        }

        public void Save()
        {
            // This does nothing when the folder already exists. It only guards the write below
            // against a missing folder.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SavePath, JsonUtility.ToJson(saveData, true));
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion
    }
}

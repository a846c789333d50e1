using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using jp.co.Fentatro.CQGrowApp.Common;
using System.IO;
/// <summary>
/// プレイデータマネージャー
/// </summary>
namespace jp.co.Fentatro.CQGrowApp.Common {
    public class PlayDataManager : SingletonDontDestroyOnLoadMonoBehaviour<PlayDataManager> {
        public PlayData Data {
            get { return playData; }
        }

        private PlayData playData;

        private string saveDataKey = "playData";

        protected override void Initialize() {
            base.Initialize();
#if !UNITY_EDITOR
            playData = Load<PlayData>(saveDataKey);
#endif
            if(playData == null) {
                playData = new PlayData();
            }

        }

        /// <summary>
        /// 保存
        /// </summary>
        public bool Save() {
            return Save<PlayData>(saveDataKey, playData);
        }

        private bool Save<T>(string prefKey, T serializableObject) where T : PlayData {
            MemoryStream memoryStream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();

            binaryFormatter.Serialize(memoryStream, serializableObject);
            string serializedData = Convert.ToBase64String(memoryStream.ToArray());

            try {
                PlayerPrefs.SetString(prefKey, serializedData);
                PlayerPrefs.Save();
            } catch(PlayerPrefsException) {
                Debug.LogError("player data save failed.");
                return false;
            }
            return true;
        }

        private T Load<T>(string prefKey) {
            if(!PlayerPrefs.HasKey(prefKey)) {
                return default(T);
            }

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            string serializedData = PlayerPrefs.GetString(prefKey);

            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(serializedData));
            T deserializedObject = (T)binaryFormatter.Deserialize(memoryStream);

            return deserializedObject;
        }
    }
}

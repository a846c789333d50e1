/*
 * Loads sprites, character prefabs and stage prefabs from Resources subfolders by relative path,
 * and logs a warning when a load fails. It also builds file paths in the temporary cache for
 * captured images, writes the SNS image for an item there if missing, and can clear that cache.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace jp.co.Fentatro.CQGrowApp {
    /// <summary>
    /// リソース管理
    /// </summary>
    public class ResourceManager : SingletonMonoBehaviour<ResourceManager> {
        /// <summary>
        /// Texturesディレクトリ
        /// </summary>
        public static readonly string ImgDir = "Textures";

        /// <summary>
        /// Charactersディレクトリ
        /// </summary>
        public static readonly string CharacterDir = "Characters";

        /// <summary>
        /// Stagesディレクトリ
        /// </summary>
        public static readonly string StageDir = "Stages";

        /// <summary>
        /// SNSディレクトリ
        /// </summary>
        public static readonly string SNSDir = "SNS";

        /// <summary>
        /// 画像読み込み
        /// </summary>
        public void LoadImage(Image img, string path) {
            // For example, path "icons/a" loads Resources "Textures/icons/a".
            string fullpath = ImgDir + "/" + path;
            Sprite sprite = Resources.Load(fullpath, typeof(Sprite)) as Sprite;
            if(sprite == null) {
                Debug.LogWarning("cannot load sprite. path: " + fullpath);
            }
            // On failure the Image's sprite is still set, to null.
            img.sprite = sprite;
        }

        /// <summary>
        /// 全ての画像取得
        /// </summary>
        public Sprite[] GetAllSprite(string path) {
            string fullpath = ImgDir + "/" + path;
            Sprite[] sprites = Resources.LoadAll<Sprite>(fullpath);
            if(sprites == null) {
                Debug.LogWarning("cannot get sprites. path: " + fullpath);
            }

            return sprites;
        }

        /// <summary>
        /// キャラクター読み込み
        /// </summary>
        public GameObject LoadCharacter(string path) {
            string fullpath = CharacterDir + "/" + path;
            GameObject chara = Resources.Load(fullpath, typeof(GameObject)) as GameObject;
            if(chara == null) {
                Debug.LogWarning("cannot load model. path: " + fullpath);
            }

            // Returns null when the asset is missing, so callers must check before Instantiate.
            return chara;
        }

        /// <summary>
        /// ステージ読み込み
        /// </summary>
        public GameObject LoadStage(string path) {
            string fullpath = StageDir + "/" + path;
            GameObject stage = Resources.Load(fullpath, typeof(GameObject)) as GameObject;
            if(stage == null) {
                Debug.LogWarning("cannot load model. path: " + fullpath);
            }

            return stage;
        }

        public void RemoveAllCache() {
            string tempPath = Application.temporaryCachePath + "/";
            // GetFiles lists only the top level, so subdirectories and their files are kept.
            // Cached captures and SNS images are deleted too.
            string[] files = Directory.GetFiles(tempPath, "*");
            foreach (string file in files) {
                File.Delete(file);
            }
        }

        public string GetBaseCapturePath()
        {
            return Application.temporaryCachePath + "/base_capture.png";
        }

        public string GetCollectionItemCapturePath(int collectionItemId, bool isComplete){
            // Only chooses between the two paths below. The file itself may not exist.
            return isComplete ? GetCompleteCollectionItemCapturePath(collectionItemId) : GetNotCompleteCollectionItemCapturePath(collectionItemId);
        }

        public string GetNotCompleteCollectionItemCapturePath(int collectionItemId)
        {
            const string capturePath = "/collection_item_{0}.png";
            // For example, ID 3 gives temporaryCachePath + "/collection_item_3.png".
            return string.Format(Application.temporaryCachePath + capturePath, collectionItemId);
        }

        public string GetCompleteCollectionItemCapturePath(int collectionItemId)
        {
            const string capturePath = "/complete_collection_item_{0}.png";
            return string.Format(Application.temporaryCachePath + capturePath, collectionItemId);
        }
        public string GetSNSPath(int collectionItemId)
        {
            const string capturePath = "/sns_item_{0}.png";
            var filePath = string.Format(Application.temporaryCachePath + capturePath, collectionItemId);
            // The PNG is made once and later calls reuse the cached file. RemoveAllCache forces it
            // to be written again.
            if (!File.Exists(filePath))
            {
                // Loads Resources "SNS/3" for ID 3. EncodeToPNG needs the texture to be readable.
                var tmp = Resources.Load(SNSDir + "/" + collectionItemId) as Texture2D;
                var pngData = tmp.EncodeToPNG();
                File.WriteAllBytes(filePath, pngData);
            }
            return filePath;
        }
    }
}

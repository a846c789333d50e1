/*
 * Generic scene singleton base that links the shared PlayData to every scene component
 * implementing IPlayDataControl. Save has each control write its state into PlayData and then
 * persists it. Load has each control read its state back, and Start does this automatically unless
 * this is the first boot.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
/// <summary>
/// Scene管理
/// </summary>
namespace jp.co.Fentatro.CQGrowApp.Common {
    public class SceneManager<T> : SingletonMonoBehaviour<T> where T : SceneManager<T> {
        public Canvas uiRoot;
        /// <summary>
        /// データを書き込み・読み出しするすべてのIPlayDataControl
        /// </summary>
        private List<IPlayDataControl> playDataControls;

        private PlayData playData { get { return PlayDataManager.Instance.Data; } }

        protected override void Initialize() {
            base.Initialize();
            // Found once during Awake, so controls created later are not saved or loaded.
            playDataControls = GameObjectExtensions.FindObjectsOfInterface<IPlayDataControl>();
        }

        protected virtual void Start() {

            // On first boot there is no saved state to apply yet.
            if(!playData.isFirstBoot) {
                Load();
            }
        }

        /// <summary>
        /// セーブ
        /// </summary>
        public void Save() {
            if(playDataControls != null) {
                foreach(var controler in playDataControls) {
                    // Controls write into the shared PlayData object before it is persisted, so
                    // every control's state is included in the save.
                    controler.SaveData(playData);
                }
            }

            playData.Save();
        }

        /// <summary>
        /// ロード
        /// </summary>
        public void Load() {
            if(playDataControls != null) {
                foreach(var controler in playDataControls) {
                    controler.LoadData(playData);
                }
            }
        }

        public void FirstBootEnd() {
            playData.isFirstBoot = false;

            // Game time restarts from zero when first boot ends, and that start is saved right
            // away.
            GameTimer gameTimer = new GameTimer();
            playData.gameTimer = gameTimer;

            Save();
        }

        public bool IsFirstBoot() {
            return playData.isFirstBoot;
        }
    }
}

/*
 * Persistent singleton that owns one instance of each master data table and initializes them all
 * when the singleton is first set up. Other code reads the tables through the read-only
 * properties, which always return the same objects.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp.Common {
    /// <summary>
    /// マスター管理
    /// </summary>
    public class MasterDataManager : SingletonDontDestroyOnLoadMonoBehaviour<MasterDataManager> {
        private readonly LanguageMaster _language = new LanguageMaster();
        public LanguageMaster Language { get { return _language; } }

        private readonly CollectionItemMaster collectionItemMaster = new CollectionItemMaster();
        public CollectionItemMaster Collection { get { return collectionItemMaster; } }

        private readonly GameSystemMaster gameSystemMaster = new GameSystemMaster();
        public GameSystemMaster GameSystem { get { return gameSystemMaster; } }

        private readonly ExpMapMaster expMapMaster = new ExpMapMaster();
        public ExpMapMaster ExpMapMaster {
            get {
                return expMapMaster;
            }
        }

        private readonly StageMaster stageMaster = new StageMaster();
        public StageMaster StageMaster {
            get { return stageMaster; }
        }

        protected override void Initialize() {
            // The base call marks this object DontDestroyOnLoad, so the tables survive scene
            // changes and load only once.
            base.Initialize();

            // Init runs in this order for each master. The tables are filled here in Awake, before
            // any Start method can read them.
            _language.Init();
            collectionItemMaster.Init();
            gameSystemMaster.Init();
            expMapMaster.Init();
            stageMaster.Init();
        }
    }
}

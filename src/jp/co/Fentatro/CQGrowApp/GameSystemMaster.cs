/*
 * Reads the GameSystem master sheet, a list of key/value rows, and copies each known key into a
 * public tuning field. These cover timers and limits for bonus targets and experience items, the
 * level cap, store and ad links, ending image names, a notification interval and interstitial ad
 * settings. Init first indexes the rows by key, then reads each value from the column that matches
 * the field's type. Every looked-up key must be present; otherwise the dictionary indexer throws
 * and the fields after it stay unset.
 */
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
    public class GameSystemMaster : Master
    {
        public float bonusBannerPopUpStartInterval; //ボーナスターゲット出現：スタート時間
        public float bonusBannerPopUpInterval; //ボーナスターゲット出現：間隔
        public float bonusBannerEnableTimeLimit; //ボーナスターゲット出現中の出現時間

        public int smallExpItemPossessionLimit; //初期キャラの所持上限
        public int largeExpItemPossessionLimit; //捕獲後怪獣の所持上限

        public int smallExpItemStockLimit; //湧き上がるキャラの出現上限

        public float smallExpItemProductionInterval; //初期キャラの生成間隔
        public float largeExpItemProductionInterval; //捕獲後怪獣の生成間隔

        public int smallExpItemExp; //初期キャラが与える経験値
        public int largeExpItemExp; //捕獲後怪獣が与える経験値

        public int maxLevel; //最大レベル

        public int multiRouteStartLevel; //ルートが分岐し始めるレベル

        public string androidReviewUrl; //Google Playストアへアクセスするためのリンク
        public string iOSReviewUrl; //iTunesストアへアクセスするためのリンク

        public int reviewTermTriggerCount; //レビューを表示する条件ターゲット所持数

        public int bonusTargetMax; //ボーナスターゲットの上限

        public string recommendAppsUrl;

        public string endingImage1; //エンディング表示用画像
        public string endingImage2; //エンディング表示用画像
        public string endingImage3; //エンディング表示用画像
        public string endingImage4; //エンディング表示用画像

        /// <summary>
        /// The default 0 only holds until Init, which overwrites it from the sheet.
        /// </summary>
        public int localNotificationReminder = 0;   // ローカル通知を送る間隔（時間）

        public int smallExpItemZeroAdInterval; //無敵アイテムゼロ時の広告表示間隔

        public string adEnableCheckUrl;     //広告の有効判定を行うurl
        /// <summary>
        /// Created with the object and only added to in Init, so Init must run once per instance; a
        /// second call would repeat the keys and Add would throw.
        /// </summary>
        public Dictionary<string, int> interstitialList = new Dictionary<string, int>(); //インステ広告一覧

        // CATS URL SCHEME用のSchemeを宣言
        public string catsReturnURLScheme;
        // CATSアプリポータルの会員種類
        public string catsIOSAppId;
        // CATS アプリ情報を取得するサーバのURL
        public string catsIOSServerUrl;
        // CATSの追加パラメータを設定する
        public string catsIOSAppOptions;

        public override void Init()
        {
            var load = Resources.Load("MasterData/GameSystem") as Entity_GameSystem;
            // Sheet rows indexed by their key column; a repeated key makes Add throw.
            var list = new Dictionary<string, Entity_GameSystem.Param>();
            foreach(var param in load.sheets[0].list)
            {
                list.Add(param.key, param);
            }

            // Each row has float_value, int_value and str_value columns. Only the one matching the
            // field's type is read, so a value typed into another column is ignored.
            this.bonusBannerPopUpStartInterval = list["bonusBannerPopUpStartInterval"].float_value;
            this.bonusBannerPopUpInterval = list["bonusBannerPopUpInterval"].float_value;
            this.bonusBannerEnableTimeLimit = list["bonusBannerEnableTimeLimit"].float_value;
            this.smallExpItemPossessionLimit = list["smallExpItemPossessionLimit"].int_value;
            this.largeExpItemPossessionLimit = list["largeExpItemPossessionLimit"].int_value;
            this.smallExpItemStockLimit = list["smallExpItemStockLimit"].int_value;
            this.smallExpItemProductionInterval = list["smallExpItemProductionInterval"].float_value;
            this.largeExpItemProductionInterval = list["largeExpItemProductionInterval"].float_value;
            this.smallExpItemExp = list["smallExpItemExp"].int_value;
            this.largeExpItemExp = list["largeExpItemExp"].int_value;
            this.maxLevel = list["maxLevel"].int_value;
            this.multiRouteStartLevel = list["multiRouteStartLevel"].int_value;
            this.androidReviewUrl = list["androidReviewUrl"].str_value;
            this.iOSReviewUrl = list["iOSReviewUrl"].str_value;
            this.reviewTermTriggerCount = list["reviewTermTriggerCount"].int_value;
            this.bonusTargetMax = list["bonusTargetMax"].int_value;
            this.recommendAppsUrl = list["recommendAppsUrl"].str_value;
            this.endingImage1 = list["endingImage1"].str_value;
            this.endingImage2 = list["endingImage2"].str_value;
            this.endingImage3 = list["endingImage3"].str_value;
            this.endingImage4 = list["endingImage4"].str_value;
            this.localNotificationReminder = list["localNotificationReminder"].int_value;
            this.adEnableCheckUrl = list["adEnableCheckUrl"].str_value;

            // Interstitial entries keep the sheet key as their dictionary key, so callers look
            // them up by these exact names.
            this.interstitialList.Add("ApplicationStartInst", list["ApplicationStartInst"].int_value);
            this.interstitialList.Add("TriggerInst", list["TriggerInst"].int_value);
            this.interstitialList.Add("TriggerInst2", list["TriggerInst2"].int_value);
            this.interstitialList.Add("PopUpCloseInst", list["PopUpCloseInst"].int_value);
            this.interstitialList.Add("ChangeShimaToBaseInst", list["ChangeShimaToBaseInst"].int_value);
            this.interstitialList.Add("ItemCountZeroInst", list["ItemCountZeroInst"].int_value);
            this.interstitialList.Add("BackKeyInst", list["BackKeyInst"].int_value);
            // Sheet keys from here on start with a capital letter and differ in case from the
            // field names, and the lookups are case-sensitive.
            this.smallExpItemZeroAdInterval = list["SmallExpItemZeroAdInterval"].int_value;

            this.catsReturnURLScheme = list["CatsReturnURLScheme"].str_value;
            // The app id is stored as an integer in the sheet and kept as its decimal string.
            this.catsIOSAppId = list["CatsiOSAppId"].int_value.ToString();
            this.catsIOSServerUrl = list["CatsiOSServerUrl"].str_value;
            this.catsIOSAppOptions = list["CatsiOSAppOptions"].str_value;

        }
    }
}

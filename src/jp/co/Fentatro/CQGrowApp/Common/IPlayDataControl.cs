/*
 * Contract for components that read their state from a PlayData and write it back into one.
 */
namespace jp.co.Fentatro.CQGrowApp.Common
{
    /// <summary>
    /// PlayDataへの書き込み・読み出しを行うコンポーネント
    /// </summary>
    public interface IPlayDataControl
    {
        void LoadData(PlayData data);

        void SaveData(PlayData data);
    }
}

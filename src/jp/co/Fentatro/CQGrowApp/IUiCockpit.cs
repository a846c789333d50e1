/*
 * Lets a screen turn its input on or off and force its sub-menu closed.
 */
namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// UIManagerが切り替える各画面のUI操作
    /// </summary>
    public interface IUiCockpit
    {
        void SetInteractable(bool interactable);

        void SubMenuForceClose();
    }
}

/*
 * Single click action for reticle changes.
 */
namespace UiKit.Reticle
{
    public interface IReticleChangeClick
    {
        void Click();
    }
}

namespace UiKit.Shadow
{
    public partial class ShadowButton
    {
        /// <summary>
        /// What a click on a variant button carries: a plain variant or a multimenu option.
        /// </summary>
        public interface IInfoButton
        {
        }
    }
}

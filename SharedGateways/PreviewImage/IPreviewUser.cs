namespace SharedGateways.PreviewImage
{
    /// <summary>
    /// A screen that shows preview images; each one keeps its own sprites.
    /// </summary>
    public interface IPreviewUser
    {
    }
}

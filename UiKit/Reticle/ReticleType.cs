/*
 * Reticle shapes with explicit values: regular 0, cross 1.
 */
namespace UiKit.Reticle
{
    public enum ReticleType
    {
        regular = 0,
        cross = 1
    }
}

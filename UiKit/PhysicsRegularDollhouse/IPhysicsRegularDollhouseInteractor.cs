using UiKit.Base;

namespace UiKit.PhysicsRegularDollhouse
{
    /// <summary>
    /// Keeps ray hits on back faces in step with the regular view and the dollhouse.
    /// </summary>
    public interface IPhysicsRegularDollhouseInteractor : IInteractor
    {
    }
}

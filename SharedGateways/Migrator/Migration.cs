/*
 * One cache upgrade step: its target version and the action applying it to the cache folder.
 */
namespace SharedGateways.Migrator
{
    using Domain.Entities;

    public abstract class Migration
    {
        public abstract SemVersion Version { get; }
        public abstract void Execute(string cachePath);

        public override string ToString()
        {
            return $"Migration {Version}";
        }
    }
}

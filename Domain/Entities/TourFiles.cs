/*
 * Groups the files of one tour at one resolution; TotalSize is stored as given and is not summed
 * from Files.
 */
namespace Domain.Entities
{
    public class TourFiles
    {
        public readonly int Id;
        public readonly int Resolution;
        public readonly TourFile[] Files;
        public readonly long TotalSize;

        public TourFiles(int id, int resolution, TourFile[] files, long totalSize)
        {
            this.Id = id;
            this.Resolution = resolution;
            this.Files = files;
            this.TotalSize = totalSize;
        }

    }
}

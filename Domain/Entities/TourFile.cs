/*
 * Describes one tour file by id, remote URL, local URL, size and a state number, with constructors
 * for different amounts of known data.
 */
namespace Domain.Entities
{
    public struct TourFile
    {
        public TourFile(int id, string url, int size, int state)
        {
            this.Id = id;
            this.Url = url;
            this.Size = size;
            this.State = state;
            // Here and in the two-argument constructor, an unknown local URL starts as an empty
            // string.
            this.LocalUrl = string.Empty;
        }

        public TourFile(int id, string url, string localUrl, int size, int state)
        {
            this.Id = id;
            this.Url = url;
            this.LocalUrl = localUrl;
            this.Size = size;
            this.State = state;
        }

        public int Id { set; get; }
        public TourFile(int id, string url)
        {
            this.Id = id;
            this.Url = url;
            this.Size = 0;
            this.State = 0;
            this.LocalUrl = string.Empty;
        }

        public string Url { set; get; }
        public string LocalUrl { set; get; }
        public int Size { set; get; }
        public int State { set; get; }

        /// <summary>
        /// Chains to the default constructor, so Id is 0 and LocalUrl is null here rather than
        /// empty.
        /// </summary>
        public TourFile(string url) : this()
        {
            this.Url = url;
            this.Size = 0;
            this.State = 0;
        }
    }
}

/*
 * Holds one estate listing as a mutable struct with an id, title, tour count, preview and a
 * creation value kept as a string, plus a pipe-separated ToString and field-by-field equality.
 */
namespace Domain.Entities
{
    public struct Estate
    {
        public Estate(int id, string title, int tourCount, string preview, string created)
        {
            Id = id;
            Title = title;
            TourCount = tourCount;
            Preview = preview;
            Created = created;
        }
        public int Id { get; set; }
        public string Title { get; set; }
        public int TourCount { get; set; }
        public string Preview { get; set; }
        public string Created { get; set; }
        public override string ToString() => $"Estate : {Id} | {Title} | {TourCount} | {Preview} | {Created}";
        /// <summary>
        /// Two estates are equal only when the other object is a boxed Estate and all five fields
        /// match; the string fields compare by value through the != operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj.GetType() != typeof(Estate)) return false;
            var another = (Estate) obj;
            if (another.Id != Id) return false;
            if (another.Title != Title) return false;
            if (another.TourCount != TourCount) return false;
            if (another.Preview != Preview) return false;
            if (another.Created != Created) return false;
            return true;
        }
    }
}

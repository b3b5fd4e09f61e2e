namespace Domain.Entities
{
    public class TourMeta
    {
        public readonly string Value;
        public TourMeta(string value)
        {
            this.Value = value;
        }
    }
}

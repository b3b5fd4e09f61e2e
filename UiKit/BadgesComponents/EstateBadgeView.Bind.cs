namespace UiKit.BadgesComponents
{
    public partial class EstateBadgeView
    {
        /// <summary>
        /// Takes the estate's id, so a click reports which estate to open, and shows its title and preview.
        /// </summary>
        public void Bind(EstateBadgeBindPayload data)
        {
            Id = data.Model.Id;
            Title = data.Title;
            Preview = data.Preview;
        }
    }
}

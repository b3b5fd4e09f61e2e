/*
 * Lists the playing states of a tour; NotStarted is the only one defined.
 */
namespace Domain.Entities.Logger
{
    public enum TourPlayingStatus
    {
        NotStarted
    }
}

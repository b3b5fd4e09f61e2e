/*
 * Defines the commands the download manager screen can issue, one nested subclass per action. Each
 * carries the tour id or ids it targets. The actions that start a download (UpdateAll, Update and
 * Resume) also carry the texture resolution to use. Every field is readonly and set only in the
 * constructor, so a command cannot change after it is built.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.DownloadManager {
    /// <summary>
    /// The base class carries no data, so commands are told apart only by which subclass was
    /// instantiated.
    /// </summary>
    public class DownloadManagerIntent : IIntent
    {
        public class DeleteAll : DownloadManagerIntent {
            /// <summary>
            /// The array is stored as passed, not copied, so later changes the caller makes to it
            /// show through this field.
            /// </summary>
            public readonly int[] toursId;

            public DeleteAll(int[] toursId) {
                this.toursId = toursId;
            }
        }
        
        public class Delete : DownloadManagerIntent {
            public readonly int tourId;

            public Delete(int tourId) {
                this.tourId = tourId;
            }
        }
        
        public class UpdateAll : DownloadManagerIntent {
            public readonly int[] toursId;
            public readonly int texturesResolution;

            public UpdateAll(int[] toursId, int texturesResolution) {
                this.toursId = toursId;
                this.texturesResolution = texturesResolution;
            }
        }
        
        public class Update : DownloadManagerIntent {
            public readonly int tourId;
            public readonly int texturesResolution;

            public Update(int tourId, int texturesResolution) {
                this.tourId = tourId;
                this.texturesResolution = texturesResolution;
            }
        }
        
        public class CancelAndDeleteAll : DownloadManagerIntent {
            public readonly int[] toursId;

            public CancelAndDeleteAll(int[] toursId) {
                this.toursId = toursId;
            }
        }
        
        public class CancelAndDelete : DownloadManagerIntent {
            public readonly int tourId;

            public CancelAndDelete(int tourId) {
                this.tourId = tourId;
            }
        }
        
        /// <summary>
        /// Pause needs only the id; Resume below also carries a texture resolution, which a new
        /// download run takes.
        /// </summary>
        public class Pause : DownloadManagerIntent {
            public readonly int tourId;

            public Pause(int tourId) {
                this.tourId = tourId;
            }
        }
        
        public class Resume : DownloadManagerIntent {
            public readonly int tourId;
            public readonly int texturesResolution;

            public Resume(int tourId, int texturesResolution) {
                this.tourId = tourId;
                this.texturesResolution = texturesResolution;
            }
        }
    }
}

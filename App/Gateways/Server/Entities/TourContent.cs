/*
 * TourContent describes one tour's downloadable content: its id, texture resolution, total byte
 * size and the file items that make it up.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Gateways.Server.Entities {
    public class TourContent {
        public int Id;
        public int Resolution;
        public long TotalSize;
        public IEnumerable<ContentItem> Files;

        public override string ToString() {
            // Files.Count() walks the whole sequence each time, so a lazy Files is enumerated
            // again, and a null Files makes this throw.
            return
                $"TourContent : Id : {Id} | Res : {Resolution} | Size : {TotalSize} | FilesCount : {Files.Count()}";
        }
    }
}

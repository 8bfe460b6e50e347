/*
 * A four-part version number that is parsed from dotted text, compared part by part from major
 * down to revision, and printed back in major.minor.build.revision order.
 */
using System;

namespace Lanbevel.Utils.Misc {
    public struct ProductVersion : IComparable<ProductVersion> {
        public static ProductVersion FirstValid {
            get { return FromString("0.0.0.0"); }
        }

        public static ProductVersion LastValid {
            get { return FromString(ApplicationHelper.Version); }
        }

        public int BuildNumber { get; set; }
        public int MajorNumber { get; set; }
        public int MinorNumber { get; set; }
        public int RevisionNumber { get; set; }

        public static ProductVersion FromString(string versionString) {
            if (string.IsNullOrEmpty(versionString)) {
                return FirstValid;
            }

            string[] versionStringPieces = versionString.Trim().Split(new[] {"."}, StringSplitOptions.RemoveEmptyEntries);
            // Exactly four non-empty pieces are required. "1..2.3.4" still counts as four because
            // empty entries are dropped, while "1.2.3" falls back to 0.0.0.0.
            if(versionStringPieces.Length == 4) {
                try {
                    return new ProductVersion {
                        MajorNumber = int.Parse(versionStringPieces[0]),
                        MinorNumber = int.Parse(versionStringPieces[1]),
                        BuildNumber = int.Parse(versionStringPieces[2]),
                        RevisionNumber = int.Parse(versionStringPieces[3])
                    };
                } catch {
                }
            }

            // Any piece that int.Parse rejects, such as a letter or a value too large for int,
            // also lands here and yields 0.0.0.0.
            return FirstValid;
        }

        public int CompareTo(ProductVersion other) {
            int majorComp = MajorNumber.CompareTo(other.MajorNumber);
            if (majorComp != 0) {
                return majorComp;
            }
            int minorComp = MinorNumber.CompareTo(other.MinorNumber);
            if (minorComp != 0) {
                return minorComp;
            }
            int buildComp = BuildNumber.CompareTo(other.BuildNumber);
            if (buildComp != 0) {
                return buildComp;
            }
            return RevisionNumber.CompareTo(other.RevisionNumber);
        }

        public override int GetHashCode() {
            // Hashes the printed form, so versions with equal parts get equal hashes.
            return ToString().GetHashCode();
        }

        public override string ToString() {
            return String.Format("{3}.{2}.{1}.{0}", RevisionNumber, BuildNumber, MinorNumber, MajorNumber);
        }
    }
}

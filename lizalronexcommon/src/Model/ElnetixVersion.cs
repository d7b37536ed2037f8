/*
 * Represents a three-part numeric version, built from a dotted string or from numbers. Versions
 * are ordered by major, then minor, then patch. IsGreaterOrEqual, IsGreater and CompareTo all
 * follow this same order, so sorting and explicit checks agree.
 */
namespace li.zalronex.common.Model
{
    public class ElnetixVersion : IComparable<ElnetixVersion>
    {
        /// <summary>
        /// Parts that are missing become zero, so "1.4" gives 1.4.0, and a null or empty string
        /// gives 0.0.0.
        /// </summary>
        public ElnetixVersion(string version)
        {
            SetVersionNumber(version);
        }

        public ElnetixVersion()
        {
            
        }

        /// <summary>
        /// When all arguments are omitted, the parameterless constructor is chosen instead; both
        /// leave the version at 0.0.0.
        /// </summary>
        public ElnetixVersion(int major = 0, int minor = 0, int patch = 0)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        public int Major { get; set; }
        public int Minor { get; set; }
        public int Patch { get; set; }
        /// <summary>
        /// Always prints three parts, so a version parsed from "2" prints as "2.0.0".
        /// </summary>
        public string VersionString => $"{Major}.{Minor}.{Patch}";

        private void SetVersionNumber(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                Major = 0;
                Minor = 0;
                Patch = 0;
            }
            else
            {
                // Empty segments are dropped before the parts are picked, so "1..2" gives 1.2.0,
                // not 1.0.2. Parts past the third are ignored, and a non-numeric part such as
                // "3-beta" makes Int32.Parse throw FormatException.
                string[] versionInformation = version.Split(".", StringSplitOptions.RemoveEmptyEntries);
                var major = versionInformation.FirstOrDefault();
                var secondElement = versionInformation.Skip(1).FirstOrDefault();
                var thirdElement = versionInformation.Skip(2).FirstOrDefault();
                Major = major != null ? Int32.Parse(major) : 0;
                Minor = secondElement != null ? Int32.Parse(secondElement) : 0;
                Patch = thirdElement != null ? Int32.Parse(thirdElement) : 0;
            }
        }


        public bool IsGreaterOrEqual(ElnetixVersion elnetixVersion)
        {
            // Example: comparing 1.2.3 with 1.3.0, the majors are equal and minor 2 is less than
            // 3, so every branch fails and the result is false.
            return
                   (Major > elnetixVersion.Major) ||
                   (Major == elnetixVersion.Major && Minor > elnetixVersion.Minor) ||
                   (Major == elnetixVersion.Major && Minor == elnetixVersion.Minor && Patch >= elnetixVersion.Patch);
        }

        public bool IsGreater(ElnetixVersion elnetixVersion)
        {
            return
                   (Major > elnetixVersion.Major) ||
                   (Major == elnetixVersion.Major && Minor > elnetixVersion.Minor) ||
                   (Major == elnetixVersion.Major && Minor == elnetixVersion.Minor && Patch > elnetixVersion.Patch);
        }

        /// <summary>
        /// A null version sorts below any instance.
        /// </summary>
        public int CompareTo(ElnetixVersion? other)
        {
            if (other is null)
                return 1;

            if (Major != other.Major)
                return Major.CompareTo(other.Major);

            if (Minor != other.Minor)
                return Minor.CompareTo(other.Minor);

            return Patch.CompareTo(other.Patch);
        }
    }
}

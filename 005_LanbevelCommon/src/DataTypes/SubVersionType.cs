namespace Lanbevel.Common.DataTypes
{
    public enum SubVersionType
    {
        /// <summary>
        /// The ranges and examples show how each kind appears in a version string.
        /// </summary>
        Release,        //max. 3 (0..2); "V6.30"
        Special,        //max. 3 (0..2); "V6.30S1"
        Feature,        //max. 3 (0..2); "V6.30F2"
        /// <summary>
        /// Test is written as "d" plus its number and left out when that number is 0.
        /// </summary>
        Test,           //max. 15 (0..14); "V6.30d2" omitted if sub version == 0
        Build,			//Build Nr.
        Sub,			//0 < 1 < "L" (Module L for Server or cards), also in MAC address
        SoftwareDefault,//Membervalue for functions without parameter
        SIS,
        None,           //no sub version
        MetaBuild,      //number after an unknown keyword in a SIS version text
        Package,        //SIS package version
        BuildNumber     //third number of "major.minor.build"
    }
}

/*
 * Holds Central objects keyed by an int, together with a description, a project number and a WAN
 * call number. Callers fill all of these.
 */
using System.Collections.Generic;

namespace Lanbevel.Common.Cct
{
    public class WanRegion
    {
        private Dictionary<int, Central> centrals = new Dictionary<int, Central>();

        public WanRegion()
        {
        }

        public Dictionary<int, Central> Centrals
        {
            get
            {
                return this.centrals;
            }
        }

        public string Description
        {
            get;
            set;
        }
        public int ProjectNumber { get; set; }
        public int WanCallNumber { get; set; }
    }
}

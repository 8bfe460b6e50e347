/*
 * Holder for a read tag's code string, set once at construction and only readable afterwards.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    public class TagId
    {
        private string code;

        public TagId(string code)
        {
            this.code = code;
        }

        public string Code
        {
            get { return this.code; }
        }
    }
}

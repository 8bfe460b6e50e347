/*
 * Pairs a display string with a boolean, both set once in the constructor and then exposed
 * read-only.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    public class ComboItemBool
    {
        private string text;
        private bool value;

        public ComboItemBool(string text, bool value)
        {
            this.value = value;
            this.text = text;
        }

        public string Text
        {
            get { return text; }
        }

        public bool Value
        {
            get { return value; }
        }

        /// <summary>
        /// Returns the label, so anything that formats this object via ToString shows Text instead
        /// of the type name.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}

namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// Memory card of the player with its name and memory size
    /// </summary>
    public class Card
    {
        private string _name;
        private int _memorySize;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int MemorySize
        {
            get { return _memorySize; }
            set { _memorySize = value; }
        }

        /// <summary>
        /// Parameterless constructor; name and memory size stay unset (null and 0).
        /// </summary>
        public Card() { }

        public Card(string name, int memorySize)
        {
            _name = name;
            _memorySize = memorySize;
        }
    }
}

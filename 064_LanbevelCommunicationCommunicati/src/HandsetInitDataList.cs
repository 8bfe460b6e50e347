using System.Collections.Generic;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Ordered list of stations for the handset dialog. Entries keep the order they were added in,
    /// and duplicates are kept.
    /// </summary>
    public class HandsetInitDataList : IHandsetInitDataList
    {
        private List<IHandsetInitData> handsetInitList;   

        #region constructors and disconstructors

        /// <summary>
        /// Internal, so other assemblies reach a list only through HandsetInit.DataList.
        /// </summary>
        internal HandsetInitDataList()
            :base()
        {
            handsetInitList = new List<IHandsetInitData>();
        }
        #endregion //constructors and disconstructors
       
        #region public implemented members of IHandsetInitDataList

        /// <summary>
        /// add a new object to the list
        /// </summary>
        /// <param name="data"> new data object</param>
        public void Add(IHandsetInitData data)
        {
            handsetInitList.Add(data);
        }

        /// <summary>
        /// clears the list (memory freed by gc)
        /// </summary>
        public void Clear()
        {
            handsetInitList.Clear();
        }
        /// <summary>
        /// number of elements in list
        /// </summary>
        public int Count
        {
            get
            {
                return handsetInitList.Count;
            }
        }
        /// <summary>
        /// get element at index
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        public IHandsetInitData GetAt(int index)
        {
            // Throws ArgumentOutOfRangeException unless 0 <= index < Count.
            return handsetInitList[index];
        }
        /// <summary>
        /// create a new data object 
        /// </summary>
        /// <returns>a new data object</returns>
        public IHandsetInitData NewDataObject()
        {
            // The new object is not added to the list; fill it, then pass it to Add.
            return new HandsetInitData();
        }
        #endregion //public implemented members of IHandsetInitDataList
    }
}

/*
 * Carries the station list into a worker thread as its single start parameter.
 */
namespace Lanbevel.Communication.MessageLayer
{
    class CellSensingThreadData
    {
        public CellSensingThreadData(ICellSensingDatas stations)
        {
            this.Stations = stations;
        }

        public ICellSensingDatas Stations { get; internal set; }
    }
}

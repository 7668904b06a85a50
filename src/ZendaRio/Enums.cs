namespace ZendaRio
{
    public enum CountMode : sbyte
    {
        TotalizedCounting = (sbyte)'0',
        SingleBatchCounting = (sbyte)'1',
        MultiBatchCounting = (sbyte)'2',
        PreArranged = (sbyte)'3',
        DumpMode = (sbyte)'4',
        RemoteTotalize = (sbyte)'5',
        RemoteSingleBatch = (sbyte)'6',
        RemoteMultiBatch = (sbyte)'7',
        Idle = (sbyte)'8'
    }

    public enum enBarcodeType
    {
        BarcodeNone
    }

    public enum ChamberState
    {
        Empty = 0,
        Full = 1
    }

    public class EvlopeValve
    {
        public const int OPENED = 2;
        public const int CLOSED = 4;
    }
}

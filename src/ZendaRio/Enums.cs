namespace ZendaRio
{
    public enum CountMode : sbyte
    {
        Count = (sbyte)'0',
        TotalizedCounting = Count,
        SingleMode = Count,
        Normalflow = Count,
        start = Count,

        singleBatch = (sbyte)'1',
        SingleSourceBatchCounting = singleBatch,
        SampleMode = singleBatch,
        Multipack = singleBatch,
        Individual = singleBatch,

        multiBatch = (sbyte)'2',
        BatchCounting = multiBatch,
        GrainMode = multiBatch,
        Insert = multiBatch,
        Barcode = multiBatch,

        preArranged = (sbyte)'3',
        Totalize = preArranged,
        Trial = preArranged,
        Quick = preArranged,

        apply = (sbyte)'4',
        DumpMode = apply,

        Total = (sbyte)'5',
        BulkMode = Total,
        Bulk = Total,
        Dump = Total,
        RemoteTotalize = Total,

        BatchFirstMode = (sbyte)'6',
        Batch = BatchFirstMode,
        Normal = BatchFirstMode,
        DumpAll = BatchFirstMode,
        SingleBatch = BatchFirstMode,

        BatchMode = (sbyte)'7',
        Seedtreatment = BatchMode,
        Edit = BatchMode,
        DumpNext = BatchMode,
        BarcodeSingle1 = BatchMode,

        done = (sbyte)'8',
        Pause = done,
        BarcodeSingle2 = done,
        Remote = done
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

    public enum ValveState
    {
        CLOSE = 2,
        OPEN = 4
    }

    public class EvlopeValve
    {
        public const int OPENED = 2;
        public const int CLOSED = 4;
    }
}

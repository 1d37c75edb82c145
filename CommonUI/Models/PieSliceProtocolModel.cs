using CommonUI.Converters;

namespace CommonUI.Models
{
    /// <summary>
    /// One slice of a dashboard pie: a name and its value, a throughput or a count.
    /// </summary>
    public class PieSliceProtocolModel : BaseModel
    {
        public PieSliceProtocolModel(string name, long value, bool isThroughput)
        {
            Name = name;
            Value = value;
            IsThroughput = isThroughput;
        }

        public string Name { get; private set; }

        public long Value { get; private set; }

        public bool IsThroughput { get; private set; }

        public string Label
        {
            get { return Name + ": " + (IsThroughput ? LongToThroughput.Convert(Value, true, 1024) : Value.ToString()); }
        }
    }
}

namespace BusinessIntelligence.Common
{
    public class PConstant
    {
        public const string CaCheName = "DefaultInMemory";
    }
}

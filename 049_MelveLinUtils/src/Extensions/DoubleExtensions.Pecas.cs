namespace MelveLin.Utils.Extensions
{
    public static class DoubleExtensionsPecas
    {
        /// <summary>
        /// IsEqual with nothing to compare against: true when the value is zero within the default tolerance
        /// (DemandaModulo.PutDemanda: a part whose summed stock is not zero cannot be cancelled).
        /// </summary>
        public static bool IsEqual(this double a)
        {
            return a.IsEqual(0);
        }
    }
}

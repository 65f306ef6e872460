namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Number conversions as the modules call them on a value.
    /// </summary>
    public static class NumeroExtensoes
    {
        /// <summary>
        /// The decimal as a double; null counts as 0.
        /// </summary>
        public static double ToDouble(this decimal? valor)
        {
            return (double)valor.GetValueOrDefault();
        }

        public static double ToDouble(this decimal valor)
        {
            return (double)valor;
        }
    }
}

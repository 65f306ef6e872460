namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension forms of the CNPUtils number helpers, as the modules call them on a value.
    /// </summary>
    public static class NumeroExtensoes
    {
        /// <summary>
        /// CNPUtils.RoundToCNP on the value: rounds to 10^digito (-2 is two decimal places),
        /// halves away from zero.
        /// </summary>
        public static double RoundToCNP(this double valor, int digito = -2)
        {
            return CNPUtils.RoundToCNP(valor, digito);
        }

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

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension forms of CNPUtils.CompareValue, CNPUtils.RoundToCNPDecimal and
    /// CNPUtils.TruncaValor, for callers that write value.CompareValue(other, epsilon),
    /// value.RoundToCNPDecimal(digito) and value.TruncaValor(digito).
    /// </summary>
    public static class CNPNumeroExtensions
    {
        public static int CompareValue(this decimal a, decimal b, double epsilon = 0)
        {
            return CNPUtils.CompareValue(a, b, epsilon);
        }

        public static decimal RoundToCNPDecimal(this decimal valor, int digito)
        {
            return CNPUtils.RoundToCNPDecimal(valor, digito);
        }

        public static double TruncaValor(this double valor, int digito)
        {
            return CNPUtils.TruncaValor(valor, digito);
        }
    }
}

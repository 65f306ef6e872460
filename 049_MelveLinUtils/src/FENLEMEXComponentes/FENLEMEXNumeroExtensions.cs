namespace MelveLin.Utils.FENLEMEXComponentes
{
    /// <summary>
    /// Extension forms of FENLEMEXUtils.RoundToFENLEMEX and FENLEMEXUtils.RoundToFENLEMEXDecimal,
    /// for callers that write value.RoundToFENLEMEX(digito) and value.RoundToFENLEMEXDecimal(digito).
    /// </summary>
    public static class FENLEMEXNumeroExtensions
    {
        public static double RoundToFENLEMEX(this double valor, int digito)
        {
            return FENLEMEXUtils.RoundToFENLEMEX(valor, digito);
        }

        /// <summary>
        /// Whole quantities (e.g. a month's demand) rounded as doubles.
        /// </summary>
        public static double RoundToFENLEMEX(this int valor, int digito)
        {
            return FENLEMEXUtils.RoundToFENLEMEX(valor, digito);
        }

        public static decimal RoundToFENLEMEXDecimal(this decimal valor, int digito)
        {
            return FENLEMEXUtils.RoundToFENLEMEXDecimal(valor, digito);
        }
    }
}

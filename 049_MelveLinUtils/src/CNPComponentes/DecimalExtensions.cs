using System;

namespace MelveLin.Utils.CNPComponentes
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Metodo para truncar um Decimal na quantidade de CasasDecimais desejada
        /// </summary>
        /// <param name="d">numero que desejamos truncar</param>
        /// <param name="CasasDecimais">numero de casas decimais para truncar o numero</param>
        /// <returns>retorna o numero truncado</returns>
        public static decimal Trunca(this decimal d, int CasasDecimais)
        {
            // The power is computed as a double and then converted. A large CasasDecimais
            // overflows the decimal conversion, and Trunca(2.579m, 2) gives 2.57m.
            var pow = Convert.ToDecimal(Math.Pow(10, CasasDecimais));
            return Math.Truncate(d * pow) / pow;
        }

        /// <summary>
        /// Metodo para arredondar um Decimal na quantidade de CasasDecimais desejada
        /// </summary>
        /// <param name="d">numero que desejamos arredondar</param>
        /// <param name="CasasDecimais">numero de casas decimais para arrendondar o numero</param>
        /// <returns>retorna o numero arrendondado</returns>
        public static decimal Arredonda(this decimal d, int CasasDecimais)
        {
            var pow = Convert.ToDecimal(Math.Pow(10, CasasDecimais));
            // Halves round away from zero, so 2.345m gives 2.35m and -2.345m gives -2.35m.
            return Math.Truncate(d > 0 ? d * pow + 0.5m : d * pow - 0.5m) / pow;
        }
    }
}

using System;

namespace MelveLin.Utils.CNPComponentes
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Metodo para truncar um Double na quantidade de CasasDecimais desejada
        /// </summary>
        /// <param name="d">numero que desejamos truncar</param>
        /// <param name="CasasDecimais">numero de casas decimais para truncar o numero</param>
        /// <returns>retorna o numero truncado</returns>
        public static double Trunca(this double d, int CasasDecimais)
        {
            // Casting to decimal avoids binary error, where 1.15 * 100 as a double is slightly
            // under 115. The cast throws OverflowException for NaN, infinities or values beyond
            // the decimal range. For example, Trunca(2.579, 2) gives 2.57.
            var pow = Math.Pow(10, CasasDecimais);
            return Convert.ToDouble(Math.Truncate((decimal)d * (decimal)pow)) / pow;
        }

        /// <summary>
        /// Metodo para arredondar um Double na quantidade de CasasDecimais desejada
        /// </summary>
        /// <param name="d">numero que desejamos arredondar</param>
        /// <param name="CasasDecimais">numero de casas decimais para arrendondar o numero</param>
        /// <returns>retorna o numero arrendondado</returns>
        public static double Arredonda(this double d, int CasasDecimais)
        {
            // Halves round away from zero. For example, 2.345 becomes 234.5 + 0.5 = 235, which
            // gives 2.35, and -2.345 gives -2.35. Zero takes the negative branch, and truncating
            // -0.5 returns 0.
            var pow = Math.Pow(10, CasasDecimais);
            return Convert.ToDouble(Math.Truncate(d > 0 ? (decimal)d * (decimal)pow + 0.5m : (decimal)d * (decimal)pow - 0.5m)) / pow;
        }

        /// <summary>
        /// Método usado para comparar dois doubles 
        /// </summary>
        /// <param name="a">Valor Double A</param>
        /// <param name="b">Valor Double B</param>
        /// <param name="dif">Valor de diferença entre A e B</param>
        /// <returns>Se A for igual a B retorna 0, Se A for menor que B retorna -1 Se A for maior que B retorna 1</returns>
        public static int Compara(double a, double b, double dif)
        {
            // The tolerance is inclusive, so a difference of exactly dif counts as equal. Equals
            // catches equal infinities, where the range test fails.
            if (a.Equals(b) || (a >= (b - dif) && a <= (b + dif)))
            {
                return 0;
            }
            else if (a < (b - dif))
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}

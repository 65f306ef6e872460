namespace MelveLin.Utils
{
    /// <summary>
    /// Classe responsável por alguns componentes utilizados na biblioteca
    /// </summary>
    public class BeltaroUtilsComponentes
    {
        /// <summary>
        /// Une e quebra uma string
        /// </summary>
        /// <param name="valor">Valor a ser descriptografado</param>
        /// <returns></returns>
        public static string DeCript(string valor)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(20);

            for (int i = 0; i < valor.Length; i++)
            {
                // unchecked wraps below 0 or above 65535 so the shift still inverts exactly.
                sb.Append((char)unchecked((ushort)
                (valor[i] +
                System.Math.Round(System.Math.Sqrt(valor.Length - (i + 1)) + 2)
                )));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Une e quebra uma string
        /// </summary>
        /// <returns></returns>
        public static string Cript(string valor)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(20);

            for (int i = 0; i < valor.Length; i++)
            {
                sb.Append((char)unchecked((ushort)
                (valor[i] -
                System.Math.Round(System.Math.Sqrt(valor.Length - (i + 1)) + 2)
                )));
            }
            return sb.ToString();
        }
    }
}

using System.Text;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The inverted item code of the parts register (PEC_ITEM_ESTOQUE.CODIGO_INVERTIDO): the item
    /// code rearranged by its group's classification mask and written in EBCDIC, so that items sort
    /// by the positions the mask puts first.
    /// </summary>
    public static partial class CNPUtils
    {
        /// <summary>
        /// Rearranges the item code by the classification mask (PEC_GRUPO.MASCARA_CLASSIFICACAO).
        /// Each mask character names the 1-based position of the code to take: '1'..'9' for 1 to 9,
        /// 'A'..'Z' for 10 to 35; any other mask character is skipped, as is a position past the
        /// end of the code. The positions the mask does not name follow in their own order, so no
        /// character of the code is lost. An empty mask leaves the code as it is.
        /// </summary>
        public static string InverteItem(string item, string mascaraClassificacao)
        {
            if (string.IsNullOrEmpty(item) || string.IsNullOrEmpty(mascaraClassificacao))
                return item ?? "";

            var usadas = new bool[item.Length];
            var invertido = new StringBuilder(item.Length);

            foreach (char c in mascaraClassificacao.ToUpperInvariant())
            {
                int posicao;
                if (c >= '1' && c <= '9')
                    posicao = c - '0';
                else if (c >= 'A' && c <= 'Z')
                    posicao = c - 'A' + 10;
                else
                    continue;

                if (posicao > item.Length || usadas[posicao - 1])
                    continue;

                usadas[posicao - 1] = true;
                invertido.Append(item[posicao - 1]);
            }

            for (int i = 0; i < item.Length; i++)
            {
                if (!usadas[i])
                    invertido.Append(item[i]);
            }

            return invertido.ToString();
        }

        /// <summary>
        /// The text written in EBCDIC (IBM037): each character becomes the character whose code is
        /// its EBCDIC byte, so letters sort before digits as they did on the host.
        /// </summary>
        public static string Ascii_Ebcdic(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return "";

            byte[] ebcdic = CodePagesEncodingProvider.Instance.GetEncoding(37).GetBytes(texto);
            return Encoding.Latin1.GetString(ebcdic);
        }
    }
}

/*
 * Print filters for the below-markup item listing. It holds company, dealer, a list of categories,
 * the markup as a double and two integer option codes.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup
{
    public class RequestImprimirModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Categories is an array and may be null or empty; this class applies no default.
        /// </summary>
        public int[] Categorias { get; set; }
        public double Markup { get; set; }
        public int OpcaoPrecoBase { get; set; }
        public int OpcaoEstoque { get; set; }
    }
}

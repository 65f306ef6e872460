/*
 * One quotation row returned by a search: its keys, maximum term, description, and link status
 * with its description and number.
 */
namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class ConsultaPecCotacaoResponse
    {
        public int Cotacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int PrazoMaximo { get; set; }
        public string DesCotacao { get; set; }
        /// <summary>
        /// This is a string here but char? in PecCotacaoModel.
        /// </summary>
        public string StatusComlink { get; set; }
        public string DescricaoStatusComlink { get; set; }
        public long NumeroComlink { get; set; }
    }
}

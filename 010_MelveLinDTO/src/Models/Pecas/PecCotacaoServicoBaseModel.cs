/*
 * Key of one quotation service line: company, Revenda, quotation and sequence.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotacaoServicoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cotacao { get; set; }
        public int Sequencia { get; set; }
    }
}

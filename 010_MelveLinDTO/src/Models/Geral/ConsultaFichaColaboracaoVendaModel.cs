/*
 * Pairs a long sheet id with a one-character ColaboracaoVenda flag.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaFichaColaboracaoVendaModel
    {
        public long FichaColaboracaoVenda { get; set; }
        public char ColaboracaoVenda { get; set; }
    }
}

/*
 * Counted quantity of one stock item for a given count sequence, company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemAtualizaModel
    {
        public double Quantidade { get; set; }
        public int SeqContagem { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
    }
}

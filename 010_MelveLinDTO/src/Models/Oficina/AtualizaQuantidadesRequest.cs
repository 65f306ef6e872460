/*
 * Carrier of one line's key (Empresa, Revenda, Contato, NroSolicitacao, NroLancamento) with
 * Situacao, QtdAlocada and Quantidade; no attribute limits any value.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaQuantidadesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int Situacao { get; set; }
        public double QtdAlocada { get; set; }
        public double Quantidade { get; set; }
    }
}

/*
 * Groups Empresa, Revenda, Contato and an optional NroSolicitacao as extra data for a parts
 * maintenance request.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class DadosAdicionaisManutencaoAtendimentoPecas
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? NroSolicitacao { get; set; }
    }
}

/*
 * Shared key for kit part and service rows: Empresa, Revenda, Contato, NroSolicitacao and Kit.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKitPadrao 
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }

        public int Kit { get; set; }
    }
}

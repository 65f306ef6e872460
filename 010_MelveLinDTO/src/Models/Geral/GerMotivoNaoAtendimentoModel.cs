/*
 * Non-service reason for a company and dealer: code, description, type, CodigoMyLorneren, and a
 * flag for whether a rescheduling date must be entered.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMotivoNaoAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Motivo { get; set; }
        public string DesMotivo { get; set; }
        public string TipoMotivo { get; set; }
        public int CodigoMyLorneren { get; set; }
        public bool InformarDtaReagendamento { get; set; }
    }
}

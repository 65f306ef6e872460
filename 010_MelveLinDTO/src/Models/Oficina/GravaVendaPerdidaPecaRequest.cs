/*
 * Records a lost part sale on a work-order entry: the decimal quantity lost, an optional reason,
 * an optional prospecting quantity and an int prospecting flag.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GravaVendaPerdidaPecaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int? QtdEnviarProspeccao { get; set; }
        public long Contato { get; set; }
        public int? Motivo { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int EnviarProspeccao { get; set; }
        public decimal QtdePerdida { get; set; }
    }
}

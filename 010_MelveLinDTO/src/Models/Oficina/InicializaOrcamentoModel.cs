/*
 * Boolean flags for starting an orçamento, covering the cancel and SMS buttons and
 * MotivoVendaPerdida.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class InicializaOrcamentoModel
    {
        public bool LiberaBotaoCancelarOrcamento { get; set; }
        public bool MostraBotaoSms { get; set; }
        public bool LiberaBotaoSms { get; set; }
        public bool MotivoVendaPerdida { get; set; }
    }
}

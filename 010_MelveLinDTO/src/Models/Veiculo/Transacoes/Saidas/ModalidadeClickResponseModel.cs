/*
 * Enable, visibility and read-only flags for screen fields. It also has a Checkbox that pairs
 * Value with Enabled, so a box can be checked yet locked.
 */
namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ModalidadeClickResponseModel
    {
        public bool HabilitaVerificaNF { get; set; }
        public bool HabilitaAbaComplementoVisivel { get; set; }
        public bool HabilitaNFAjusteVisivel { get; set; }
        public Checkbox NotaFiscalDebitoECreditoImposto { get; set; }
        public bool HabilitaReadOnlySerie { get; set; }
        public bool HabilitaReadOnlyNroNotaFiscal { get; set; }

    }

    public class Checkbox
    {
        public bool Value { get; set; }
        public bool Enabled { get; set; }
    }

   
}

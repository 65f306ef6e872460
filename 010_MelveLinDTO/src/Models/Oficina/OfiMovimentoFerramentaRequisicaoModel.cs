/*
 * Carries the input for recording a Ferramenta movement. Empresa and Revenda set the scope.
 * Quantidade is required, while QuantidadeDanificada, NroOs and DtaMovimento are nullable and can
 * be left out.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMovimentoFerramentaRequisicaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Ferramenta { get; set; }
        public int Quantidade { get; set; }
        public int? QuantidadeDanificada { get; set; }
        public int? NroOs { get; set; }
        public int Mecanico { get; set; }
        public string Observacao { get; set; }
        public DateTime? DtaMovimento { get; set; }
        public string ObservacaoFerramentaDanificada { get; set; }
    }
}

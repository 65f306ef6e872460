/*
 * Fiscal operation data for a proposal: an ICMS rate as a double plus two single-character flags,
 * of which only Antecipacao may be null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatCodFiscalOperacaoPropostaModel
    {
        public double AliquotaIcms { get; set; }
        public char? Antecipacao { get; set; }
        public char ICMSRetidoSubst { get; set; }
    }
}

/*
 * Carries two string codes, a financeira code and a regional code, with no validation.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class CarregaConsultaBancoVW
    {
        public string CodFinanceiraBancovw { get; set; }
        public string CodRegionalBancovw { get; set; }
    }
}

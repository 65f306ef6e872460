/*
 * Adds FatorPrestacoes, Padrao and TaxaPrestacoes, all strings, to the inherited key fields.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaPrazoModel : VeiTaxaPrazoBaseModel
    {
        public string FatorPrestacoes { get; set; }
        public string Padrao { get; set; }
        public string TaxaPrestacoes { get; set; }
    }
}

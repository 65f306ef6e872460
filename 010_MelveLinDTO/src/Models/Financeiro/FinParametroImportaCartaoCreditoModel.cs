/*
 * Holds two string parameters for importing credit card payments, with no validation on either.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinParametroImportaCartaoCreditoModel
    {
        public string DescontarTaxaAdminPagto { get; set; }
        public string UsarDefaultRevendaTitulo { get; set; }
    }
}

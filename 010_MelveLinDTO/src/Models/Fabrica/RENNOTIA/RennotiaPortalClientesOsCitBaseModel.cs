/*
 * Holds the key of a customer-portal work-order record: company, dealer, work-order number and
 * service type.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaPortalClientesOsCitBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string TipoServico { get; set; }
    }
}

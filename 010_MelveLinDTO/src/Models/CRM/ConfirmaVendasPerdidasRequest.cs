/*
 * Request with a single optional date; null means no DtaVendaPerdida was supplied.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ConfirmaVendasPerdidasRequest
    {
        public DateTime? DtaVendaPerdida { get; set; }
    }
}

/*
 * Pairs a numeric ValorReferencia with its DescReferencia text.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class ReferenciaOrigemLeadModel
    {
        public int ValorReferencia { get; set; }
        public string? DescReferencia { get; set; }
    }
}

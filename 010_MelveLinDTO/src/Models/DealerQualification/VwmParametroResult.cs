/*
 * Carries a single text value, NomeFantasia, as one result row.
 */
namespace MelveLin.DTO.Models.DealerQualification
{
    public class VwmParametroResult
    {
        public string NomeFantasia { get; set; }
    }
}

/*
 * Id and Status strings, with no JsonProperty names, unlike its sibling models.
 */
namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class TargetDataInternalTransferFailed
    {
        public string Id { get; set; }
        public string Status { get; set; }
    }
}

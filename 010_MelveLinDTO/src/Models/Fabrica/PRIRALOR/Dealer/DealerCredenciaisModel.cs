/*
 * Pairs a dealer's Empresa and Revenda with its OrgCode, its DealerCode and the AppId and
 * AppSecret credential strings.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer
{
    public class DealerCredenciaisModel
    {
        public string OrgCode { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string AppId { get; set; }
        public string AppSecret { get; set; }
        public string DealerCode { get; set; }
    }
}

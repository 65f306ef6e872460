/*
 * Four string fields without JsonProperty, so Newtonsoft uses their C# names as keys instead of
 * upper-case ones.
 */
namespace MelveLin.DTO.Responses.EFDReinf
{
    public class FatAtualizarTotaisAssocDespRep
    {
        public string? CnpjAssocDesp { get; set; }
        public string? VlrTotalRep { get; set; }
        public string? VlrTotalRet { get; set; }
        public string? VlrTotalNRet { get; set; }
    }
}

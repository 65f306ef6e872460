/*
 * Carries the three decimal totals for one CnpjAssocDesp; since they are non-nullable, an unset
 * total reads as 0 rather than null.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatAtualizarTotaisAssocDespModel
    {
        public string CnpjAssocDesp { get; set; }
        public decimal VlrTotalRep { get; set; }
        public decimal VlrTotalRet { get; set; }
        public decimal VlrTotalNRet { get; set; }
    }
}

/*
 * Describes one totals record tied to a batch by IDLote and SeqLote. The amounts are non-nullable
 * decimals that read 0 when unset, except VlrCRRecRepADSusp, which stays null when absent.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDEvtTotAssocDespRepModel
    {
        public string IDLote { get; set; }
        public long SeqLote { get; set; }
        public string IDEvento { get; set; }
        public string CnpjAssocDesp { get; set; }
        public decimal VlrTotalRep { get; set; }
        public string CrRecRepAD { get; set; }
        public decimal VlrCRRecRepAD { get; set; }
        public decimal? VlrCRRecRepADSusp { get; set; }
        public string NmEmprExt { get; set; }
    }
}

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The mechanic's last closed normal-hour CDT entry (OFI_CDT): its start and end.
    /// </summary>
    public class PegaUltimoCdtModel
    {
        public DateTime? DtaInicio { get; set; }
        public DateTime? DtaEncerramento { get; set; }
    }
}

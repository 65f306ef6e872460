/*
 * Holds one flat EFD-Reinf record: period, taxpayer inscription, the responsible person's contact
 * data, one string for each of the event codes 4010, 4020, 4040 and 4080, the send and delivery
 * protocols, FechRet and status.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4099
{
    public class FatEFDEvtFechAberModel
    {
        public string Id { get; set; }
        /// <summary>
        /// Plain string with no reformatting, unlike the PerApur of the event models that reformat
        /// on read.
        /// </summary>
        public string PerApur { get; set; }
        public string TpAmb { get; set; }
        public string ProcEmi { get; set; }
        public string VerProc { get; set; }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        public string NmResp { get; set; }
        public string CpfResp { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string Evento4010 { get; set; }
        public string Evento4020 { get; set; }
        public string Evento4040 { get; set; }
        public string Evento4080 { get; set; }
        public string ProtocoloEnvio { get; set; }
        public string ProtocoloEntrega { get; set; }
        public string FechRet { get; set; }
        public string Status { get; set; }
    }
}

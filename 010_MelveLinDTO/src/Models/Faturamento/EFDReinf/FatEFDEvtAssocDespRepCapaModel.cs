/*
 * Holds the same fifteen string fields as FatEFDEvtAssocDespRepModel but without its RecursosReps
 * list, so it carries only one event's header data. Every field, Status included, is free text
 * with no length or value checks here.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDEvtAssocDespRepCapaModel
    {
        public string ID { get; set; }
        public string IndRetif { get; set; }
        public string NrRecibo { get; set; }
        public string PepApur { get; set; }
        public string TpAmb { get; set; }
        public string ProcEmi { get; set; }
        public string VerProc { get; set; }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }
        public string Status { get; set; }
        public string ProtocoloEnvio { get; set; }
        public string StatusAssincrono { get; set; }
    }
}

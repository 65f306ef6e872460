/*
 * Flat event payload of twelve public string fields mapped to upper-case JSON keys; nothing is
 * parsed or checked, so CPF, phone and email pass exactly as given.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4099
{
    public class FatEvtFechAberRequest
    {
        [JsonPropertyAttribute("ID")]
        public string Id;

        [JsonPropertyAttribute("PERAPUR")]
        public string PerApur;

        [JsonPropertyAttribute("TPAMB")]
        public string TpAmb;

        [JsonPropertyAttribute("PROCEMI")]
        public string ProcEmi;

        [JsonPropertyAttribute("VERPROC")]
        public string VerProc;

        [JsonPropertyAttribute("TPINSC")]
        public string TpInsc;

        [JsonPropertyAttribute("NRINSC")]
        public string NrInsc;

        [JsonPropertyAttribute("NMRESP")]
        public string NmResp;

        [JsonPropertyAttribute("CPFRESP")]
        public string CpfResp;

        [JsonPropertyAttribute("TELEFONE")]
        public string Telefone;

        [JsonPropertyAttribute("EMAIL")]
        public string Email;

        /// <summary>
        /// A string rather than a bool, so whatever code the caller sends is written unchanged.
        /// </summary>
        [JsonPropertyAttribute("FECHRET")]
        public string FechRet;
    }
}

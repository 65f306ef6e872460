/*
 * Declares the JSON shapes for foreign payment data in the 4020 event: InfoPgtoExt holds a list of
 * EndExt addresses, and IdeAdv stands apart. These types share names with the Evt4010 ones but
 * live in their own namespace, so code that imports both namespaces must qualify them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020
{
    public class IdeAdv
    {
        [JsonProperty("TPINSCADV")]
        public string TpInscAdv { get; set; }
        [JsonProperty("NRINSCADV")]
        public string NrInscAdv { get; set; }
        [JsonProperty("VLRADV")]
        public string VlrAdv { get; set; }
    }

    public class InfoPgtoExt
    {
        [JsonProperty("INDNIF")]
        public string IndNIF { get; set; }
        /// <summary>
        /// The C# name is NifBenef here but NIFBenef in Evt4010, while both map to the NIFBENEF
        /// key.
        /// </summary>
        [JsonProperty("NIFBENEF")]
        public string NifBenef { get; set; }
        /// <summary>
        /// RELFONTPG has no counterpart in the Evt4010 InfoPgtoExt, so the two classes do not share
        /// one JSON shape.
        /// </summary>
        [JsonProperty("RELFONTPG")]
        public string RelFontPg { get; set; }
        [JsonProperty("FRMTRIBUT")]
        public string FrmTribut { get; set; }
        [JsonProperty("ENDEXT")]
        public List<EndExt> EndExt { get; set; }
    } 

    public class EndExt
    {
        [JsonProperty("DSCLOGRAD")]
        public string DscLograd { get; set; }
        [JsonProperty("NRLOGRAD")]
        public string NrLograd { get; set; }
        [JsonProperty("COMPLEM")]
        public string Complem { get; set; }
        [JsonProperty("BAIRRO")]
        public string Bairro { get; set; }
        [JsonProperty("CIDADE")]
        public string Cidade { get; set; }
        [JsonProperty("ESTADO")]
        public string Estado { get; set; }
        [JsonProperty("CODPOSTAL")]
        public string CodPostal { get; set; }
        [JsonProperty("TELEF")]
        public string Telef { get; set; }
    }
}

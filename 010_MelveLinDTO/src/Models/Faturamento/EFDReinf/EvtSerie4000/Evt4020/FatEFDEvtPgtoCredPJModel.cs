/*
 * Holds an EFD-Reinf event as a header model whose IdeBenef list nests FatEFDIdeBenef entries,
 * each with a FatEFDIdePgto list grouped by NatRend. FatEFDEvtPgtoCredPJCapaModel flattens the
 * same header fields together with one beneficiary's CnpjBenef, NmBenef and IsenImun, two status
 * fields and CodFornecedor. SelectIdePgto holds a payment group with its Id_IdePgto and invoice
 * number and series. Only two properties hold logic: the nested model's PerApur reformats on read
 * and the flat model's NrInsc trims on read.
 */
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020
{
    public class FatEFDEvtPgtoCredPJModel
    {
        /// <summary>
        /// Keeps the text exactly as set; only the PerApur getter reformats it.
        /// </summary>
        private string _DtPerApur;
        public string Id { get; set; }
        public string IndRetif { get; set; }
        public string NrRecibo { get; set; }
        /// <summary>
        /// Each read parses the stored text with the ToDateTime extension and builds the year, a
        /// hyphen and the two-digit month, so month 3 comes out as "03"; the value read back is not
        /// the text that was written.
        /// </summary>
        public string PerApur {
            get { return _DtPerApur.ToDateTime().Year + "-" + (_DtPerApur.ToDateTime().ToString("MM")); }
            set { _DtPerApur = value; }
        }
        public string TpAmb { get; set; }
        public string ProcEmi { get; set; }
        public string VerProc { get; set; }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        public string NatJur { get; set; }
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }
        public string Status { get; set; }
        public string ProtocoloEnvio { get; set; }
        public List<FatEFDIdeBenef> IdeBenef { get; set; }
    }

    public class FatEFDEvtPgtoCredPJCapaModel
    {
        public string Id { get; set; }
        public string IndRetif { get; set; }
        public string NrRecibo { get; set; }
        /// <summary>
        /// Plain string, unlike the nested model's PerApur, so no reformatting happens on read.
        /// </summary>
        public string PerApur { get; set; }
        public string TpAmb { get; set; }
        public string ProcEmi { get; set; }
        public string VerProc { get; set; }
        public string TpInsc { get; set; }
        /// <summary>
        /// Stores the full value as set; unlike the nested model's NrInsc, reads here return at
        /// most the first eight characters.
        /// </summary>
        private string _NrInsc;
        public string NrInsc
        {
            get
            {
                // Returns the first 8 digits, the CNPJ root: "12345678000199" gives "12345678". A
                // null or shorter value is returned as it is.
                return _NrInsc?.Length > 8 ? _NrInsc.Substring(0, 8) : _NrInsc;
            }
            set {
                _NrInsc = value;
            }
        }
        public string NatJur { get; set; }
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }
        public string StatusEvento { get; set; }
        public string StatusEvtRet { get; set; }
        public string ProtocoloEnvio { get; set; }
        public string CnpjBenef { get; set; }
        public string NmBenef { get; set; }
        public string IsenImun { get; set; }
        public string CodFornecedor { get; set; } 
    }

    public class FatEFDIdeBenef
    {
        public string CnpjBenef { get; set; }
        public string NmBenef { get; set; }
        public string IsenImun { get; set; }
        public List<FatEFDIdePgto> IdePgto { get; set; }
    }

    public class FatEFDIdePgto
    {
        public string NatRend { get; set; }
        public string Observ { get; set; }
        public List<FatEFDInfoPgto> InfoPgto { get; set; }
    }

    public class SelectIdePgto
    {
        public string NatRend { get; set; }
        public string Observ { get; set; }
        public string Id_IdePgto { get; set; }
        public string NroNfse { get; set; }
        public string SerieNfse { get; set; }
    }
}

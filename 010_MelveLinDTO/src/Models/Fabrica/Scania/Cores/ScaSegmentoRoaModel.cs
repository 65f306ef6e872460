/*
 * Holds the ROA header of a document. The inputs that need conversion, the document date and eight
 * money values, sit in NotMapped properties. Read-only properties beside them emit the date as
 * ddMMyyyy text and each value with commas replaced by periods. Fixo defaults to "ROA", and the
 * two values at the end are NotMapped with no output counterpart.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRoaModel
    {
        public string Fixo { get; set; } = "ROA";

        /// <summary>
        /// CodConc, NumeroNota, TipoFinanciamento and Chassi have no default and stay null unless
        /// set, unlike the neighbouring strings that start empty.
        /// </summary>
        [MaxLength(5), DisplayFormat(DataFormatString = "n")]
        public string CodConc { get; set; }       
        /// <summary>
        /// TipoRegistro is a char, so when unset it defaults to '\0' rather than to empty text.
        /// </summary>
        public char TipoRegistro { get; set; }        
        [MaxLength(15), DisplayFormat(DataFormatString = "n")]
        public string NumeroNota { get; set; }
        [NotMapped] public DateTime DataDocumento { get; set; }
        /// <summary>
        /// An unset DataDocumento formats as DateTime.MinValue, so Data does not throw even when no
        /// date was given.
        /// </summary>
        public string Data { get { return DataDocumento.ToString("ddMMyyyy"); } }        
        [MaxLength(4), DisplayFormat(DataFormatString = "n")]
		public string SerieNota { get; set; } = "";
		[MaxLength(2)]
        public string TipoMovimento { get; set; } = "";
        [MaxLength(50), DisplayFormat(DataFormatString = "s")]
        public string CondicaoPagamento { get; set; } = "";
        [MaxLength(2), DisplayFormat(DataFormatString = "n")]
        public string TipoFinanciamento { get; set; }       
        [MaxLength(1), DisplayFormat(DataFormatString = "s")]
        public char Contempl { get; set; }
        [MaxLength(2), DisplayFormat(DataFormatString = "s")]
        public string Alienacao { get; set; } = "";
        [MaxLength(4), DisplayFormat(DataFormatString = "s")]
        public string Grupo { get; set; } = "";
        [MaxLength(3), DisplayFormat(DataFormatString = "s")]
        public string Cota { get; set; } = "";
        [MaxLength(6), DisplayFormat(DataFormatString = "n")]
        public string DtaAssembleia { get; set; } = "";
        [MaxLength(2), DisplayFormat(DataFormatString = "2")]
        public string TipoContatoFiname { get; set; } = "";
        [MaxLength(50), DisplayFormat(DataFormatString = "s")]
        public string NrContatoFiname { get; set; } = "";
        /// <summary>
        /// All eight raw money values start null. Each computed property calls Replace on its own
        /// source, so reading Total, Financiado, RecCliente, Ipi, Icms, Cofins, Pis or Mercadorias
        /// before that source is set throws NullReferenceException.
        /// </summary>
        [NotMapped] public string ValorTotal { get; set; }
        /// <summary>
        /// For example, ValorTotal "25000,75" gives Total "25000.75", which is 8 characters against
        /// the MaxLength of 14.
        /// </summary>
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Total { get { return ValorTotal.Replace(",", "."); } }      
        [NotMapped] public string ValorFinanciado { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Financiado { get { return ValorFinanciado.Replace(",", "."); } }
        [NotMapped] public string ValorRecCliente { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string RecCliente { get { return ValorRecCliente.Replace(",", "."); } }
        [NotMapped] public string ValorIpi { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Ipi { get { return ValorIpi.Replace(",", "."); } }
        [NotMapped] public string ValorIcms { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Icms { get { return ValorIcms.Replace(",", "."); } }
        [NotMapped] public string ValorCofins { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Cofins { get { return ValorCofins.Replace(",", "."); } }
        [NotMapped] public string ValorPis { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Pis { get { return ValorPis.Replace(",", "."); } }
        [NotMapped] public string ValorMercadorias { get; set; }
        [MaxLength(14), DisplayFormat(DataFormatString = "n")]
        public string Mercadorias { get { return ValorMercadorias.Replace(",", "."); } }
        [MaxLength(7), DisplayFormat(DataFormatString = "s")]
        public string Chassi { get; set; }
        /// <summary>
        /// CpfVendedor starts empty. MaxLength(14) is metadata only, and the value passes through
        /// unchanged.
        /// </summary>
        [MaxLength(14), DisplayFormat(DataFormatString = "s")]
        public string CpfVendedor { get; set; } = "";
        [NotMapped] public string TipoTransacao { get; set; }
        [NotMapped] public string Contador { get; set; }
    }
}

using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{    
    /// <summary>
    /// Warranty message data checked for the GWM brand. It is a narrower copy of the GM model: it
    /// has no notification date range, order, chassis or columns beyond these five.
    /// </summary>
    public class ValidaDadosGwmMensagemRequestModel
    {
        /// <summary>
        /// Conjunto
        /// </summary>
        [Column("CONJUNTO")]
        public int? Conjunto { get; set; }

        /// <summary>
        /// Notificação
        /// </summary>
        [Column("NOTIFICACAO")]
        public string Notificacao { get; set; }        

        /// <summary>
        /// NFGM
        /// </summary>
        [Column("NFGM")]
        public string Nfgm { get; set; }

        /// <summary>
        /// Data da nota Fiscal
        /// </summary>
        [Column("DTA_NOTA_FISCAL")]
        public DateTime? DtaNotaFiscal { get; set; }       

        /// <summary>
        /// Valor Original
        /// </summary>
        [Column("VALOR_ORIGINAL")]
        public decimal? ValorOriginal { get; set; }
    }
}

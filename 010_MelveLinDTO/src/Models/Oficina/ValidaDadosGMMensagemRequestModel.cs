using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Válida os Dados de GM do Envio da Mensagem
    /// </summary>
    public class ValidaDadosGMMensagemRequestModel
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
        /// Data de início da notificação
        /// </summary>
        [Column("DTA_INI_NOTIFICACAO")]
        public DateTime? DtaIniNotificacao { get; set; }

        /// <summary>
        /// Data de fim da notificação
        /// </summary>
        [Column("DTA_FIM_NOTIFICACAO")]
        public DateTime? DtaFimNotificacao { get; set; }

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
        /// Pedido
        /// </summary>
        [Column("PEDIDO")]
        public string Pedido { get; set; }

        /// <summary>
        /// Chassi do veículo
        /// </summary>
        [Column("CHASSI_NIV")]
        public string ChassiNiv { get; set; }

        /// <summary>
        /// Valor Original
        /// </summary>
        [Column("VALOR_ORIGINAL")]
        public decimal? ValorOriginal { get; set; }
    }
}

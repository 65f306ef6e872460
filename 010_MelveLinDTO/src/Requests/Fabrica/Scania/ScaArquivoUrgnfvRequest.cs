/*
 * Carries company, dealer, an optional date range, three transaction-code lists
 * (TipoTransacaoVenda, TipoTransacaoDevVenda and TipoTransacaoCartaCorrecao), a TipoFinanciamento
 * list and an FTP flag.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Only Empresa and Revenda are validated, and every date and list may be null. The three
    /// transaction lists share the Column name TIPO_TRANSACAO, while TipoFinanciamento has no
    /// Column attribute. An Empresa of 1000000 fails with the six-digit message, while 999999
    /// passes.
    /// </summary>
    public class ScaArquivoUrgnfvRequest
    {
        /// <summary>
        /// Empresa.
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda.
        /// </summary>
        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// DtaInicial.
        /// </summary>
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// DtaFinal.
        /// </summary>
        public DateTime? DtaFinal { get; set; }

        /// <summary>
        /// TipoTransacaoVenda.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoVenda { get; set; }

        /// <summary>
        /// TipoTransacaoDevVenda.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoDevVenda { get; set; }

        /// <summary>
        /// TipoTransacaoCartaCorrecao.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoCartaCorrecao { get; set; }

        /// <summary>
        /// TipoFinanciamento.
        /// </summary>
        public string[]? TipoFinanciamento { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

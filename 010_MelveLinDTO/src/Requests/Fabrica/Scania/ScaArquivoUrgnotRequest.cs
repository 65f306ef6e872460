/*
 * Carries company, dealer, an optional date range, four transaction-code lists (TipoTransacao,
 * TipoTransacaoNF, TipoTransacaoXF and TipoTransacaoDV) and an FTP flag as input for generating a
 * file.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// None of the dates or lists is required, so a request with only Empresa and Revenda
    /// validates. All four lists map to the same Column name TIPO_TRANSACAO and differ only by
    /// property name, and an omitted Ftp binds as false.
    /// </summary>
    public class ScaArquivoUrgnotRequest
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
        /// TipoTransacao.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacao { get; set; }

        /// <summary>
        /// TipoTransacaoNF.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoNF { get; set; }
        
        /// <summary>
        /// TipoTransacaoXF.
        /// </summary>        
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoXF { get; set; }

        /// <summary>
        /// TipoTransacaoDV.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacaoDV { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

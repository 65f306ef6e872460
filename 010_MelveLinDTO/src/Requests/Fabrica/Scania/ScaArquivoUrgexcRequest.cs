/*
 * Carries a required date range and four transaction-code lists, TransacaoVendaVN,
 * TransacaoVendaVU, TransacaoVendaOnibus and TransacaoVendaMotor, with company, dealer, a per-type
 * item count and an FTP flag. All four lists carry the same Column name TIPO_TRANSACAO, so only
 * the property name tells them apart, and each may be null without failing validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// QuantidadeBox has no attribute, so an omitted value binds as 0 and a negative value also
    /// passes validation. A null DtaInicial or DtaFinal fails Required, and no attribute checks
    /// that the start comes before the end.
    /// </summary>
    public class ScaArquivoUrgexcRequest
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
        [Required(ErrorMessage = "O campo Data Inicial é obrigatório.")]
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// DtaFinal.
        /// </summary>
        [Required(ErrorMessage = "O campo Data Final é obrigatório.")]
        public DateTime? DtaFinal { get; set; }

        /// <summary>
        /// TransacaoVendaVN.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TransacaoVendaVN { get; set; }

        /// <summary>
        /// TransacaoVendaVU.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TransacaoVendaVU { get; set; }

        /// <summary>
        /// TransacaoVendaOnibus.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TransacaoVendaOnibus { get; set; }

        /// <summary>
        /// TransacaoVendaMotor.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TransacaoVendaMotor { get; set; }

        /// <summary>
        /// Quantidade de item por tipo que será pesquisado.
        /// </summary>
        public int QuantidadeBox { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

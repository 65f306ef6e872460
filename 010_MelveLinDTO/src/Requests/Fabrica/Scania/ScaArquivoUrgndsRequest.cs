/*
 * Carries company, dealer, a required date range, an optional list of transaction types and an FTP
 * flag for generating a file over that period.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// The dates are nullable so that an omitted date stays null and Required can reject it; a
    /// non-nullable DateTime would bind as its minimum value and pass. TipoTransacao may be null.
    /// </summary>
    public class ScaArquivoUrgndsRequest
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
        /// TipoTransacao.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string[]? TipoTransacao { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

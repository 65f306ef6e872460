/*
 * Holds the filters for building a file from a date range: company and dealer codes, start and end
 * dates, optional transaction types and movement type, and an FTP flag. Validation comes only from
 * the attributes, and an omitted Empresa or Revenda binds as 0, which lies inside both ranges and
 * passes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// A null DtaInicial or DtaFinal fails Required, but no attribute compares the two dates, so a
    /// start later than the end still passes validation.
    /// </summary>
    public class ScaArquivoRecdsmRequest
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
        /// TipoMovimento.
        /// </summary>
        public string? TipoMovimento { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

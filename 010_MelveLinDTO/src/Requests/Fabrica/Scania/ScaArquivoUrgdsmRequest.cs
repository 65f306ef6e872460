/*
 * Carries the filters for a file built from a date range, one transaction code, an optional index
 * and a list of lines, with company, dealer and an FTP flag. Both dates, Transacao and Linhas must
 * be present: a null date or array, or a null, empty or whitespace-only Transacao, fails
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Indice and Ftp have no attributes, so an omitted Indice stays null and an omitted Ftp binds
    /// as false. An empty Linhas array passes Required.
    /// </summary>
    public class ScaArquivoUrgdsmRequest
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
        /// Transacao.
        /// </summary>
        [Required(ErrorMessage = "O campo Transação é obrigatório.")]
        public string? Transacao { get; set; }

        /// <summary>
        /// Indice.
        /// </summary>
        public string? Indice { get; set; }

        /// <summary>
        /// Linhas.
        /// </summary>
        [Required(ErrorMessage = "O campo Linhas é obrigatório.")]
        public string[]? Linhas { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

/*
 * Carries company, dealer, a required NumeroDn of at most 20 characters, optional CentroCusto and
 * Conta, and an FTP flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// A null, empty or whitespace-only NumeroDn fails Required. A 21-character value fails
    /// StringLength, whose message fills {0} with the property name and {1} with 20. CentroCusto
    /// and Conta have no length limit here.
    /// </summary>
    public class ScaArquivoUrgr01Request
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
        /// NumeroDn.
        /// </summary>
        [Required(ErrorMessage = "O campo NumeroDn é obrigatório.")]
        [StringLength(maximumLength: 20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string NumeroDn { get; set; }

        /// <summary>
        /// CentroCusto.
        /// </summary>
        public string? CentroCusto { get; set; }

        /// <summary>
        /// Conta.
        /// </summary>
        public string? Conta { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

/*
 * Carries company, dealer, a list of order identifiers and an FTP flag for building a file from
 * specific orders.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// A null Pedidos fails Required, but an empty array passes, as do null or blank entries inside
    /// the array.
    /// </summary>
    public class ScaArquivoRecpenRequest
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
        /// Pedidos.
        /// </summary>
        [Required(ErrorMessage = "O campo Pedidos é obrigatório.")]
        public string[]? Pedidos { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        [Required(ErrorMessage = "O campo Ftp é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

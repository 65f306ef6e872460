/*
 * Carries company, dealer, an optional date range and an FTP flag, and only Empresa and Revenda
 * carry validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Either date may be null, and no attribute compares them. Empresa must be 0 to 999999 and
    /// Revenda 0 to 99, and an omitted value binds as 0, which passes.
    /// </summary>
    public class ScaArquivoUrgr02Request
    {
        /// <summary>
        /// Empresa.
        /// </summary>
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// DtaInicial.
        /// </summary>
        public DateTime? DtaInicial { get; set; }

        /// <summary>
        /// DtaFinal.
        /// </summary>
        public DateTime? DtaFinal { get; set; }

        /// <summary>
        /// Revenda.
        /// </summary>
        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Ftp.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

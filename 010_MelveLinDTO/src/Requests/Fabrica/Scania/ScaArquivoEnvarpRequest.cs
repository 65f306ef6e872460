/*
 * Envarp file request with four required, range-checked numbers (Empresa, Revenda, Menu,
 * Contador), then the file name, its bytes and the Ftp flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoEnvarpRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Menu 0 is within range; 1000000 exceeds the six-digit bound and fails.
        /// </summary>
        [Required(ErrorMessage = "O campo Menu é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Menu { get; set; }

        [Required(ErrorMessage = "O campo Contador é obrigatório.")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        /// <summary>
        /// NomeArquivo has no length or null check, so any string, or none, passes.
        /// </summary>
        public string NomeArquivo { get; set; }

        public byte[] Arquivo { get; set; }

        [Required(ErrorMessage = "O campo FTP é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

/*
 * Envdse file request in which Empresa, Revenda, Menu and Contador are all required and
 * range-checked, and the file name and bytes are not.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoEnvdseRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "O campo Menu é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Menu { get; set; }

        [Required(ErrorMessage = "O campo Contador é obrigatório.")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        /// <summary>
        /// NomeArquivo and Arquivo may be null without failing validation.
        /// </summary>
        public string NomeArquivo { get; set; }  

        public byte[] Arquivo { get; set; }
        
        [Required(ErrorMessage = "O campo FTP é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

/*
 * Cores base file request: Empresa, Revenda, Menu and Contador are all required and range-checked,
 * while NomeArquivo and Arquivo carry no checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoCoresBaseRequest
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
        public string NomeArquivo { get; set; }

        /// <summary>
        /// In JSON a byte[] travels as a base64 string.
        /// </summary>
        public byte[] Arquivo { get; set; }

        [Required(ErrorMessage = "O campo FTP é obrigatório.")]
        public bool Ftp { get; set; }
    }
}

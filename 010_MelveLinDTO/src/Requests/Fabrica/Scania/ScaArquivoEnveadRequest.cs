/*
 * Eead file request: only Empresa and Revenda are validated, and the menu, counter, file and Ftp
 * values are taken as sent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoEnveadRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int Menu { get; set; }

        public int Contador { get; set; }

        public string NomeArquivo { get; set; }

        public byte[] Arquivo { get; set; }

        /// <summary>
        /// Ftp reads false unless the caller sets it.
        /// </summary>
        public bool Ftp { get; set; }
    }
}

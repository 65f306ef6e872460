/*
 * Envcat file request shaped like ScaArquivoCancboRequest: Empresa and Revenda are range-checked
 * with formatted messages, and Menu and Contador are nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoEnvcatRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(minimum: 0, maximum: 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(minimum: 0, maximum: 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        public int? Menu { get; set; }

        public int? Contador { get; set; }

        public string NomeArquivo { get; set; }

        public byte[] Arquivo { get; set; }

        public bool Ftp { get; set; }
    }
}

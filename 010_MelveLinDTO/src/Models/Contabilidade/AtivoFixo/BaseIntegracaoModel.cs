using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    /// <summary>
    /// Shared company and dealer keys for the fixed-asset models.
    /// </summary>
    public class BaseIntegracaoModel
    {
        /// <summary>
        /// Contruindo esta classe, facilita a reutilização dessas variaveis, deixando o codigo mais legivel!!
        /// </summary>

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range checks allow 0 through 99. Required cannot catch a missing int, which defaults to
        /// 0.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
    }
}

using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Filter for Assistance records. Every field is optional, and a null value skips its attribute
    /// check. CnpjCliente allows up to 14 characters and NomeCliente up to 70.
    /// </summary>
    public class ScaCadAssistanceRequest
    {
        /// <summary>
        /// Empresa.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? Empresa { get; set; }

        /// <summary>
        /// Revenda.
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int? Revenda { get; set; }

        /// <summary>
        /// CnpjCliente.
        /// </summary>
        [MaxLength(14, ErrorMessage = "Campo pode ter no máximo de 14 caracteres")]
        public string? CnpjCliente { get; set; }

        /// <summary>
        /// NomeCliente.
        /// </summary>
        [MaxLength(70, ErrorMessage = "Campo pode ter no máximo de 70 caracteres")]
        public string? NomeCliente { get; set; }

        /// <summary>
        /// CodSituacao.
        /// </summary>
        /// <fmt>
        /// Assim que for setado, definir Ativo/Inativo com A para ativo e I para inativo.
        /// </fmt>
        [RegularExpression("[AI]",
                            ErrorMessage = "A -> Ativo, I -> Inativo")]
        public char? CodSituacao { get; set; }
    }
}

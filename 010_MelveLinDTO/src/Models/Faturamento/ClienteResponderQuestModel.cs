/*
 * Holds a customer's answers for name, phones, e-mails and person type, each bounded by a
 * validation attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ClienteResponderQuestModel
    {
        [StringLength(70, MinimumLength = 1)]
        public string Nome { get; set; }

        /// <summary>
        /// RangeAttribute skips null, so an absent DDD passes; any other value must lie between 0
        /// and 999999999 inclusive.
        /// </summary>
        [Range(0, 999999999, ErrorMessage = "O valor deve estar entre 1 e 999999999.")]
        public int? DDDTelefone { get; set; }
        [Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long? Telefone { get; set; }
        [Range(0, 999999999, ErrorMessage = "O valor deve estar entre 1 e 999999999.")]
        public int? DDDCelular { get; set; }
        [Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
        public long? Celular { get; set; }

        [StringLength(50, MinimumLength = 0)]
        public string EMailTrabalho { get; set; }
        [StringLength(50, MinimumLength = 0)]
        public string EMailCasa { get; set; }

        /// <summary>
        /// The pattern must match the whole text of the char, so only F, J or O pass, and a char
        /// left at its default value fails.
        /// </summary>
        [RegularExpression("[FJO]", ErrorMessage = "F -> Física J -> Jurídica O -> Outras")]
        public char Fisjur { get; set; }
    }
}

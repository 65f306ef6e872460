using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Suggestion box message; every field is required and the lengths bound the stored text.
    /// </summary>
    public class BancoIdeiasModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Número da empresa precisa estar dentre 1 e 999999.")]
        public int Empresa { get; set; }
        /// <summary>
        /// Revena
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Número da revenda precisa estar dentre 1 e 99.")]
        public int Revenda { get; set; }
        /// <summary>
        /// Nome da concessionária
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string Concessionaria { get; set; }
        /// <summary>
        /// Código do usuário
        /// </summary>
        [Required]
        [MaxLength(9)]
        public string CodUsuario { get; set; }
        /// <summary>
        /// Nome do usuário
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string NomeUsuario { get; set; }
        /// <summary>
        /// Assunto
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string Assunto { get; set; }
        /// <summary>
        /// Mensagem
        /// </summary>
        [Required]
        [MaxLength(1000)]
        public string Mensagem { get; set; }
    }
}

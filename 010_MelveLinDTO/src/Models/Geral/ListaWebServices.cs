/*
 * Holds UF and Nome pairs and web service entries.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ComboGerEstado
    {
        public string UF { get; set; }
        public string Nome { get; set; }
    }
    public class ListaWebServices
    {
        /// <summary>
        /// Required rejects empty or whitespace text, so WSUF must have 1 to 10 characters.
        /// </summary>
        [Required]
        [StringLength(10, MinimumLength = 0)]
        public string WSUF { get; set; }
        [Required]
        public string Descricao { get; set; }
    }
}

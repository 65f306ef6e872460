/*
 * Requires Chassi, FichaCliente, ProprietarioAtual, FatCliente and Nome; Telefone and Celular are
 * optional, each with its own nullable DDD number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaClienteAux
    {
        [Required()]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Required()]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int FichaCliente { get; set; }

        /// <summary>
        /// ProprietarioAtual is a plain char, so an omitted value arrives as '\0' and still
        /// satisfies Required.
        /// </summary>
        [Required()]
        public char ProprietarioAtual { get; set; }

        [Required()]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int FatCliente { get; set; }
        
        [Required()]
        [MaxLength(70)]
        public string Nome { get; set; }
        public long? Telefone { get; set; }
        public int? DddTelefone { get; set; }
        public long? Celular { get; set; }
        public int? DddCelular { get; set; }
    }
}

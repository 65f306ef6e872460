/*
 * Pairs a customer code with an optional name. The code is marked [Required], but as an int it is
 * 0 when unset.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCliente
    {
        /// <summary>Código do cliente</summary>
        /// <example>1</example>
        [Required]
        public int cliente { get; set; }
        /// <summary>Nome do Cliente</summary>
        public string nome { get; set; }
    }
}

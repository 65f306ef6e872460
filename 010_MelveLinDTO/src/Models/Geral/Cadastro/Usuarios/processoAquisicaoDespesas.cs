/*
 * Pairs a user key with the aprovarDespesaOutraRevenda character and an optional maximum permitted
 * expense amount.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class processoAquisicaoDespesas
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public char? aprovarDespesaOutraRevenda { get; set; }
        public double? valorMaximoDespesaPermitido { get; set; }
    }
}

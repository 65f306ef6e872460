/*
 * Validated pair of a Codigo from 1 to 999999 and a Descricao of 1 to 800 characters, where
 * Required also rejects a null, empty or whitespace-only Descricao.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf
{
    public class FinCoafEnquadramentoModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita valores de 1 a 999999")]
        public int Codigo { get; set; }


        [Required]
        [StringLength(800, MinimumLength = 1, ErrorMessage = "O campo {0} é obrigatório ter ao menos 1 caractere alfanumérico")]
        public string Descricao { get; set; }
    }
}

/*
 * Selection filter for expense records keyed by Empresa and Sinal, with data-annotation rules and
 * column mappings on both.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiDespesa
    {
        /// <summary>
        /// Empresa accepts 0 through 999999. Required cannot reject an int, so only the range check
        /// has any effect.
        /// </summary>
        [Required(ErrorMessage = "A Empresa é obrigatória. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O Sinal é obrigatório. ")]
        [RegularExpression("[+-N]", ErrorMessage = "O campo {0} aceita: + -> Despesa - Soma Custo  - -> Receita - Subtrai custo  N -> Não considerar. ")]
        [Column("SINAL")]
        public char Sinal { get; set; }

    }
}

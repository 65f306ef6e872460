/*
 * Holds two single-character flags. AtualizaCusteioHistorico may be null, while ValVeiculoCR is a
 * plain char that defaults to '\0'.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiParametroAux
    {
        public char? AtualizaCusteioHistorico { get; set; }
        [Required]
        public char ValVeiculoCR { get; set; }
    }
}

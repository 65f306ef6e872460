/*
 * Links a commercial policy, keyed by company, reseller and policy number, to one origin code. All
 * four ints are marked required, which any int value satisfies.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinPoliticaOrigemModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int PoliticaComercializacao { get; set; }
        [Required]
        public int Origem { get; set; }
    }
}

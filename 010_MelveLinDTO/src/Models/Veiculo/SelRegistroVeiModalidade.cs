/*
 * Carries an Empresa, the only Required field, with an unconstrained Selecionados string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiModalidade
    {
        [Required]
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}

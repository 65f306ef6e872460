/*
 * Adds a required Proposta number to the inherited, range-checked Empresa and Revenda key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RegistrosVeiPropostaVendaDiretaRequestModel : RegistrosVeiPropostaModel
    {
        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
    }
}

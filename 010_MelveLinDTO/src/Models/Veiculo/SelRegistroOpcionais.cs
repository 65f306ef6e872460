/*
 * Adds a required Empresa filter to the search fields inherited from BuscaSelRegistro, for
 * selecting optional items.
 */
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroOpcionais : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
    }
}

/*
 * Adds required Empresa and Modelo filters to BuscaSelRegistro; a null or missing Modelo fails
 * validation.
 */
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroOpcionaisModelo : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public string Modelo { get; set; }
    }
}

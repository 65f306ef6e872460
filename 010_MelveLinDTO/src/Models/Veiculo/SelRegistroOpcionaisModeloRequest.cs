/*
 * Request for a model's optional items within an evaluation, where company, model and evaluation
 * are marked required and Selecionados may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroOpcionaisModeloRequest
    {
        [Required] public int Empresa { get; set; }
        [Required] public string Modelo { get; set; }
        [Required] public int Avaliacao { get; set; }
        public string? Selecionados { get; set; }
    }
}

/*
 * Inherits every member of ObterCoresVeiculosModel and adds only a Modelo string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ExcluirCoresVeiculosModel : ObterCoresVeiculosModel
    {
        public string Modelo { get; set; }
    }
}

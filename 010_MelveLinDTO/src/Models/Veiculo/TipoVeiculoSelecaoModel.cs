/*
 * Codigo and Descricao pair for one vehicle type choice.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class TipoVeiculoSelecaoModel
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}

/*
 * A company plus a string holding the selected vehicle models.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterSelRegistroModelosVeiculoServicoRequestModel
    {
        public int Empresa { get; set; }
        public string Selecionado { get; set; }
    }
}

/*
 * Filters by Empresa and Modelo only, without the AnoModelo and Edicao of VeiItensSerieBaseModel.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class ObterVeiItensSerieRequestModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
    }
}

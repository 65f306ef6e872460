/*
 * Adds one OpcionalSerie string to the four key values; this is the type that
 * SalvarItensSerieRequestModel.Registro carries.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiItensSerieModel : VeiItensSerieBaseModel
    {
        public int AnoModelo { get; set; }
        public char Edicao { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string OpcionalSerie { get; set; }
    }
}

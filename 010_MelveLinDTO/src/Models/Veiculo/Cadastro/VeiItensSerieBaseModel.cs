/*
 * Holds the four key values Empresa, Modelo, AnoModelo and the single char Edicao.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiItensSerieBaseModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int AnoModelo { get; set; }
        public char Edicao { get; set; }
    }
}

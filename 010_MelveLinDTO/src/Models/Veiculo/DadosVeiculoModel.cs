/*
 * Flat vehicle record with camelCase property names and no validation attributes. Here novoUsado
 * is a string, unlike the char NovoUsado used in VeiVeiculoDadosModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosVeiculoModel
    {
        public string veiculo { get; set; }
        public string novoUsado { get; set; }
        public int anoFabricacao { get; set; }
        public int anoModelo { get; set; }
        public string pacote { get; set; }
        public string edicao { get; set; }
        public int portas { get; set; }
        public string desCor { get; set; }
        public string placa { get; set; }
        public string modelo { get; set; }
        public string desModelo { get; set; }
    }
}

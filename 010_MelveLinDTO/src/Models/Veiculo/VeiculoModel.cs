/*
 * Flat vehicle summary with camelCase names and no validation. novoUsado and combustivel are
 * strings, and both years are ints that default to 0.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoModel
    {
        public string veiculo { get; set; }
        public int anoFabricacao { get; set; }
        public int anoModelo { get; set; }
        public string cor { get; set; }
        public string novoUsado { get; set; }
        public string modelo { get; set; }
        public string combustivel { get; set; }
        public string desModelo { get; set; }
    }
}

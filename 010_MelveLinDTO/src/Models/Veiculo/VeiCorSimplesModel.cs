/*
 * Holds a light colour entry: company, code and an optional description.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCorSimplesModel
    {
        public int Empresa { get; set; }
        public string Cor { get; set; }
        public string? Descricao { get; set; }
    }
}

/*
 * Holds Empresa, Familia, Descricao and Marca; Familia is a string here but an int in
 * VeiFamiliasVeiculoModels.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiFamiliaSimplesModel
    {
        public string Descricao { get; set; }
        public int Empresa { get; set; }
        public string Familia { get; set; }
        public string Marca { get; set; }
    }
}

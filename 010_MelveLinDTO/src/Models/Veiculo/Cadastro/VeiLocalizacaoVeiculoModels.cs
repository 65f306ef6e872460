/*
 * Pairs a Localizacao code with its Des_localizacao description, both as strings.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiLocalizacaoVeiculoModels
    {
        public string Localizacao { get; set; }
        public string Des_localizacao { get; set; }
    }
}

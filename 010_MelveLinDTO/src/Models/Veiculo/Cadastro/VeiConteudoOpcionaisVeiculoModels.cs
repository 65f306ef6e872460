/*
 * Pairs an int conteudo code with its desConteudo text, both named in camelCase.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiConteudoOpcionaisVeiculoModels
    {
        public int conteudo { get; set; }
        public string desConteudo { get; set; }
    }
}

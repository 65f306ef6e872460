/*
 * Generic codigo and descricao pair scoped by empresa, all named in camelCase.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiFiltroVeiculoModels
    {
        public int empresa { get; set; }
        public int codigo { get; set; }
        public string descricao { get; set; }
    }
}

/*
 * Code and description pair with a string code, unlike PropositoAvaliacaoModel, which uses an int
 * code.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class OrigemVeiculoModel
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}

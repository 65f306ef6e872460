/*
 * Code and description pair with an int code, which is 0 when omitted.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class PropositoAvaliacaoModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}

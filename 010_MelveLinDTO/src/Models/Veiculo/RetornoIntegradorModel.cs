/*
 * Carries an integer status code and a message back from an integration call.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoIntegradorModel
    {
        public int Status { get; set; }
        public string Mensagem { get; set; }
    }
}

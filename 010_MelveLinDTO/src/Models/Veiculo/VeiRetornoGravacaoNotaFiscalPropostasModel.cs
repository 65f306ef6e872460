/*
 * Reports one Sucesso flag with a Mensagem. Sucesso defaults to false.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiRetornoGravacaoNotaFiscalPropostasModel
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }
}

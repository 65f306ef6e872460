/*
 * Returns one Mensagem string and has no other status field.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class SalvarItensSerieResponseModel
    {
        public string Mensagem { get; set; }
    }
}

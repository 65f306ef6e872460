/*
 * Customer registration outcome: id, success flag, decimal customer info id and message.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class ReshopCadastraClienteResult
    {
        public int Id { get; set; }
        public bool Resultado { get; set; }
        public decimal CustomerInfoId { get; set; }
        public string Mensagem { get; set; }
    }
}

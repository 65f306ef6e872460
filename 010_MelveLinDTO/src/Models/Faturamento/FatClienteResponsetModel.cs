/*
 * Reply for a client operation: the client code and a message.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteResponsetModel
    {
        public int Cliente { get; set; }
        public string Mensagem { get; set; }
    }
}

/*
 * Result of a client approval, with a success flag and a message.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ClienteAprovaResponseModel
    {
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }
}

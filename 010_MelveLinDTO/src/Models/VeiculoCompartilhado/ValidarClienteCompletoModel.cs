/*
 * Outcome of validating a full client: a status flag and a message.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ValidarClienteCompletoModel
    {
        public bool Status { get; set; }
        public string Mensagem { get; set; }
    }
}

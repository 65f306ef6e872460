/*
 * Deletion outcome: whether the cancel-reason step follows, and a success message.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ExcluirServicoResult
    {
        public bool FluxoMotivoServicoCancelado { get; set; }
        public string MensagemSucesso { get; set; }
    }
}

/*
 * Adds a TeleVendas flag, false unless set, to the unpaged contact search.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class FiltroAtendimentoAutoshopRequest : ProcurarAtendimentoRequest
    {
        public bool? TeleVendas { get; set; } = false;
    }
}

/*
 * Adds a TeleVendas flag, false unless set, to the paged contact search.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class FiltroAtendimentoAutoshopPaginadoRequest : ProcurarAtendimentoPaginadoRequest
    {
        public bool? TeleVendas { get; set; } = false;
    }
}

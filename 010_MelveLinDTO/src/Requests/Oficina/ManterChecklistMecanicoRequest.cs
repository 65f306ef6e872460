/*
 * Carries one checklist step to save, using the response type PassoCheckListMecanicoResponse as
 * its payload, keyed by FilialRequest, order, check-in number and user code.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Oficina;

namespace MelveLin.DTO.Requests.Oficina
{
    public class ManterChecklistMecanicoRequest
    {
        public FilialRequest Filial { get; set; }
        public int OrdemServico { get; set; }
        public int NroCheckin { get; set; }
        public string CodUser { get; set; }
        public PassoCheckListMecanicoResponse Passo { get; set; }
    }
}

/*
 * Returns one PassoCheckListMecanicoResponse step with a RespostaResponse status; both are null
 * until set.
 */
using MelveLin.DTO.Responses.Mobile;

namespace MelveLin.DTO.Responses.Oficina
{
    public class ObterChecklistMecanicoResponse
    {
        public RespostaResponse Resposta { get; set; }
        public PassoCheckListMecanicoResponse Passo { get; set; }
    }
}

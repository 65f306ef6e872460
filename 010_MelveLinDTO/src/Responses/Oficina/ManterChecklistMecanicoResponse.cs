/*
 * Holds only the RespostaResponse status type from the Mobile namespace.
 */
using MelveLin.DTO.Responses.Mobile;

namespace MelveLin.DTO.Responses.Oficina
{
    public class ManterChecklistMecanicoResponse
    {
        public RespostaResponse Resposta { get; set; }
    }
}

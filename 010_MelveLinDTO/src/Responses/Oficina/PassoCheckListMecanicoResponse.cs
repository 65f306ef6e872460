/*
 * One numbered checklist step holding its ItemCheckListMecanicoResponse items, each of which holds
 * its own evidence list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Oficina
{
    public class PassoCheckListMecanicoResponse
    {
        public int Passo { get; set; }
        public string Descricao { get; set; }
        public List<ItemCheckListMecanicoResponse> ItensCheckList { get; set; }
    }
}

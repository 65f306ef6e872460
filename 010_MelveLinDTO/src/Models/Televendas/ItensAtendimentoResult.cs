/*
 * Holds the items of one attendance, split into a part list and a service list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Televendas
{
    public class ItensAtendimentoResult
    {
        public IList<OrcamentoPecaResult> Pecas { get; set; }
        public IList<OrcamentoServicoResult> Servicos { get; set; }
    }
}

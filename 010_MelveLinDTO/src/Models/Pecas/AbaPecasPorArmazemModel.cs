/*
 * Groups per-warehouse part quantities with warehouse movements, which extend those quantity rows.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class AbaPecasPorArmazemModel
    {
        public List<PecaPorArmazemModel> PecasArmazem { get; set; }

        public List<MovimentacaoArmazemModel> Movimentacoes { get; set; }
    }
}

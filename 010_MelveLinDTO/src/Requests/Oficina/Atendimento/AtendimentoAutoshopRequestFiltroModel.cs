/*
 * Filters Autoshop contact paging. Each property is tagged with SQLPaginacaoFiltro carrying a
 * table-aliased column name, and each of the four is either nullable or a reference type.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class AtendimentoAutoshopRequestFiltroModel
    {
        [SQLPaginacaoFiltro("OA.CONTATO")]
        public long? Contato { get; set; }

        [SQLPaginacaoFiltro("OOS.KILOMETRAGEM")]
        public string Kilometragem { get; set; }

        [SQLPaginacaoFiltro("OA.PLACA")]
        public string Placa { get; set; }

        [SQLPaginacaoFiltro("FV.NOME")]
        public string Vendedor { get; set; }
    }
}

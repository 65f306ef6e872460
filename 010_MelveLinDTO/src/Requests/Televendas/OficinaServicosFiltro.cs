/*
 * Pairs a labor filter marked with the OS.MAODEOBRA column expression through SQLPaginacaoFiltro
 * with company, dealer and contact context and an optional Kit, TopmotiveIdCesta and
 * NroSolicitacao.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Televendas
{
    public class OficinaServicosFiltro
    {
        [SQLPaginacaoFiltro("OS.MAODEOBRA")]
        public string MaoDeObra { get; set; }
    }

    public class DadosAdicionaisOficinaServicos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? Kit { get; set; }
        public long? TopmotiveIdCesta { get; set; }
        public int? NroSolicitacao { get; set; }
    }
}

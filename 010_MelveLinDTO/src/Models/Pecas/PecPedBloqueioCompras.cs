/*
 * Defines the request and response for listing stock items under purchase blocking, and the
 * request that blocks or unblocks one item. The search can be limited to blocked items and to
 * selected groups, categories and discount groups. The response returns a record count along with
 * the item list.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecBuscaItensBloqueioComprasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ItemPublico { get; set; }
        public bool SomenteItensBloqueados { get; set; }
        public string SelecionadosGrupos { get; set; }
        public string SelecionadosCategorias { get; set; }
        public string SelecionadosGruposDesconto { get; set; }
    }

    public class PecBuscaItensBloqueioComprasResponse
    {
        public int NumeroRegistros { get; set; }
        public System.Collections.Generic.List<PecItemEstoquePlanejamentoModel> Itens { get; set; }
    }

    public class PecBloqueioDesbloqueioItensRequest
    {
        public ETipoOperacao TipoOperacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public PecItemEstoquePlanejamentoModel Item { get; set; }
    }
}

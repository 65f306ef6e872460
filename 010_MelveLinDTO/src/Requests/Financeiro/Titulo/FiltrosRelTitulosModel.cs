using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    /// <summary>
    /// Filter groups of the titles report. Each group may be null when the request omits it.
    /// </summary>
    public class FiltrosRelTitulosModel
    {
        public FiltrosDatasRelTitulosModel FiltroDatas { get; set; }
        public FiltrosGeraisRelTitulosModel FiltroGerais { get; set; }
        public FiltrosRevendasClientesRelTitulosModel FiltroRevendasClientess { get; set; }
        public FiltroOpcoesRelTitulosModel FiltroOpcoes { get; set; }
        public FiltroValoresAdicionaisRelTitulosModel FiltroValoresAdicionais { get; set; }
        public List<RelTitulosOrdenacaoEnum> ListaOrdenacao { get; set; }
        public List<RelTitulosQuebraTotalizacaoResumoEnum> ListaQuebraTotalizacaoResumo { get; set; }
    }
}

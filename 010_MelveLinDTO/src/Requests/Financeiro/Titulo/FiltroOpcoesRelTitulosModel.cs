/*
 * Print and listing options for the títulos report: two cash-box lists each with an optional
 * balance date, a set of bool switches choosing which sections and fields to print, and the
 * OpcaoImprimir enum.
 */
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltroOpcoesRelTitulosModel
    {
        /// <summary>
        /// Both Caixas lists default to null, not to an empty list, until a caller assigns them.
        /// </summary>
        public List<string> Caixas1 { get; set; }
        public List<string> Caixas2 { get; set; }
        public DateTime? DataSaldoCaixa1 { get; set; }
        public DateTime? DataSaldoCaixa2 { get; set; }
        public bool ImprimirAlteracoesTitulo { get; set; }
        public bool ImprimirAutorizacaoCredial { get; set; }
        public bool ImprimirCampoNossoNumero { get; set; }
        public bool ImprimirCampoNSU { get; set; }
        public bool ImprimirCondicaoPagamento { get; set; }
        public bool ImprimirDadosCliente { get; set; }
        public bool ImprimirHistoricoTitulo { get; set; }
        public bool ImprimirLinhaEmBranco { get; set; }
        public bool ImprimirMesmaPaginaResumoTitulos { get; set; }
        public bool ImprimirSaldoCaixas { get; set; }
        public bool ImrimirNotasOrigem { get; set; }
        public bool ListarApenasTitulosAutorizados { get; set; }
        public bool OrdenarPrimeiroPorRevenda { get; set; }
        public bool ListarInformacoesTitulo { get; set; }
        public bool ListarParametrosGeracao { get; set; }
        public bool ListarPrevisao { get; set; }
        /// <summary>
        /// OpcaoImprimir is a non-nullable enum, so an unset value is the enum's zero member.
        /// </summary>
        public RelTitulosOpcoesImprimirEnum OpcaoImprimir { get; set; }
    }
}

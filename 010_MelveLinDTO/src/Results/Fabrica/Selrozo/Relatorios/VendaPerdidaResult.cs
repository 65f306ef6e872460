/*
 * Models the lost-sale report as a three-level tree: a top node, then second-level nodes, each
 * with a list of third-level nodes. The Dados types hold every counter as an int. The plain types
 * keep QtdComprouOutroVeiculo and QtdNaoTemInteresse as strings. DadosSqlVendaPerdidaResult is a
 * flat row with the int counters plus code and name pairs for EmpresaRevenda, Familia and
 * UsuarioVendedor.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Root of the tree: Nivel1 is the top node, and each SubNiveis entry holds one second-level
    /// node with its children.
    /// </summary>
    public class VendaPerdidaResult
    {
        public VendaPerdidaNivelResult Nivel1 { get; set; }
        public List<VendaPerdidaSubNiveisResult> SubNiveis { get; set; }
    }

    /// <summary>
    /// Same shape as VendaPerdidaResult, built from the all-int counter types.
    /// </summary>
    public class DadosVendaPerdidaResult
    {
        public DadosVendaPerdidaNivelResult Nivel1 { get; set; }
        public List<DadosVendaPerdidaSubNiveisResult> SubNiveis { get; set; }
    }

    /// <summary>
    /// Nivel2 is the node itself and Nivel3 lists its children; the tree stops at this third level.
    /// </summary>
    public class VendaPerdidaSubNiveisResult
    {
        public VendaPerdidaNivelResult Nivel2 { get; set; }
        public List<VendaPerdidaNivelResult> Nivel3 { get; set; }
    }

    public class DadosVendaPerdidaSubNiveisResult
    {
        public DadosVendaPerdidaNivelResult Nivel2 { get; set; }
        public List<DadosVendaPerdidaNivelResult> Nivel3 { get; set; }
    }

    /// <summary>
    /// A tree node named by IdNivel and DesNivel, carrying the inherited counters.
    /// </summary>
    public class VendaPerdidaNivelResult : VendaPerdidaItemResult
    {
        public string IdNivel { get; set; }
        public string DesNivel { get; set; }
    }

    public class DadosVendaPerdidaNivelResult : DadosVendaPerdidaItemResult
    {
        public string IdNivel { get; set; }
        public string DesNivel { get; set; }
    }

    /// <summary>
    /// Flat row that adds string codes and names for company-dealer, family and seller to the int
    /// counters.
    /// </summary>
    public class DadosSqlVendaPerdidaResult : DadosVendaPerdidaItemResult
    {
        public string EmpresaRevenda { get; set; }
        public string EmpresaRevendaNome { get; set; }
        public string Familia { get; set; }
        public string DesFamilia { get; set; }
        public string UsuarioVendedor { get; set; }
        public string VendedorNome { get; set; }
    }

    /// <summary>
    /// QtdFichas is followed by the two string counters, then QtdProblemaContato, then one int
    /// counter per reason from QtdPreco to QtdProdutoOutros. Each reason counter's name, without
    /// Qtd, matches a text field of VendaPerdidaDetalhesResult.
    /// </summary>
    public class VendaPerdidaItemResult
    {
        public int QtdFichas { get; set; }
        public string QtdComprouOutroVeiculo { get; set; }
        public string QtdNaoTemInteresse { get; set; }
        public int QtdProblemaContato { get; set; }
        public int QtdPreco { get; set; }
        public int QtdExigenciaSinal { get; set; }
        public int QtdTaxaFinanciamento { get; set; }
        public int QtdAvaliacaoUsado { get; set; }
        public int QtdPrazoEntrega { get; set; }
        public int QtdPosturaConsultor { get; set; }
        public int QtdMomentoFinanceiro { get; set; }
        public int QtdPraticaOutros { get; set; }
        public int QtdDesign { get; set; }
        public int QtdQualidade { get; set; }
        public int QtdConforto { get; set; }
        public int QtdEquipamentos { get; set; }
        public int QtdEspacoInterno { get; set; }
        public int QtdDesempenho { get; set; }
        public int QtdPortaMalas { get; set; }
        public int QtdVisibilidade { get; set; }
        public int QtdProdutoOutros { get; set; }
    }

    /// <summary>
    /// All-int twin of VendaPerdidaItemResult with the same 21 property names. Copying by name into
    /// that class needs a conversion for QtdComprouOutroVeiculo and QtdNaoTemInteresse, which are
    /// strings there.
    /// </summary>
    public class DadosVendaPerdidaItemResult
    {
        public int QtdFichas { get; set; }
        public int QtdComprouOutroVeiculo { get; set; }
        public int QtdNaoTemInteresse { get; set; }
        public int QtdProblemaContato { get; set; }
        public int QtdPreco { get; set; }
        public int QtdExigenciaSinal { get; set; }
        public int QtdTaxaFinanciamento { get; set; }
        public int QtdAvaliacaoUsado { get; set; }
        public int QtdPrazoEntrega { get; set; }
        public int QtdPosturaConsultor { get; set; }
        public int QtdMomentoFinanceiro { get; set; }
        public int QtdPraticaOutros { get; set; }
        public int QtdDesign { get; set; }
        public int QtdQualidade { get; set; }
        public int QtdConforto { get; set; }
        public int QtdEquipamentos { get; set; }
        public int QtdEspacoInterno { get; set; }
        public int QtdDesempenho { get; set; }
        public int QtdPortaMalas { get; set; }
        public int QtdVisibilidade { get; set; }
        public int QtdProdutoOutros { get; set; }
    }
}

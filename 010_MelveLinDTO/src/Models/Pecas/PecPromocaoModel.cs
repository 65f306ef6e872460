/*
 * Defines a promotion header, a search filter, duplication and price-change requests, plus the
 * tiered parameter groups used by the item selection filters. Each tier group holds up to four
 * pairs of a threshold and a percentage, all nullable so unused tiers stay null.
 * PecPromocaoLegendas and OpcoesPromocaoModel carry fixed default texts and a default answer for a
 * client to show. None of the classes computes prices or applies the tiers.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPromocaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }

        public string? DesPromocao { get; set; }
        public string? CondPagamento { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaFim { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, so at least one department
        /// value must be sent; its list format is not checked.
        /// </summary>
        [Required(ErrorMessage = "Informe ao menos um Departamento Válido.")]
        public string DepartamentosValidade { get; set; }
        public string? AtualizaDemanda { get; set; }
    }

    public class PecPromocaoFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Each range is a nullable start and end pair, so either side can be absent; no check here
        /// keeps start below end.
        /// </summary>
        public int? NumeroInicial { get; set; }
        public int? NumeroFinal { get; set; }
        public DateTime? DtInicioInicial { get; set; }
        public DateTime? DtInicioFinal { get; set; }
        public DateTime? DtEncerramentoInicial { get; set; }
        public DateTime? DtEncerramentoFinal { get; set; }
        public string? ItemEstoque { get; set; }
        public string? CodigoFabricante { get; set; }
        public string? CodigosLotesEconomicos { get; set; }
    }

    public class TempoPermanenciaFiltroModel
    {
        /// <summary>
        /// Four tiers, each a pair of integer bounds and a discount percentage; no check keeps A
        /// below B or stops tiers from overlapping.
        /// </summary>
        public int? Mes1A { get; set; }
        public int? Mes1B { get; set; }
        public decimal? PctDesconto1 { get; set; }
        public int? Mes2A { get; set; }
        public int? Mes2B { get; set; }
        public decimal? PctDesconto2 { get; set; }
        public int? Mes3A { get; set; }
        public int? Mes3B { get; set; }
        public decimal? PctDesconto3 { get; set; }
        public int? Mes4A { get; set; }
        public int? Mes4B { get; set; }
        public decimal? PctDesconto4 { get; set; }
    }

    public class ExcessosEstoqueFiltroModel
    {
        public int? Valor1 { get; set; }
        public decimal? Porcentagem1 { get; set; }
        public int? Valor2 { get; set; }
        public decimal? Porcentagem2 { get; set; }
        public int? Valor3 { get; set; }
        public decimal? Porcentagem3 { get; set; }
        public int? Valor4 { get; set; }
        public decimal? Porcentagem4 { get; set; }
    }

    public class ClassicacaoABCFiltroModel
    {
        /// <summary>
        /// Five percentages, one per class A, B, C, D and N, matching the five ABC flags in the
        /// item filter.
        /// </summary>
        public decimal? PorcentagemA { get; set; }
        public decimal? PorcentagemB { get; set; }
        public decimal? PorcentagemC { get; set; }
        public decimal? PorcentagemD { get; set; }
        public decimal? PorcentagemN { get; set; }
    }

    public class MovimentoSaidaFiltroModel
    {
        public DateTime? DtaUltimaSaidaIni { get; set; }
        public DateTime? DtaUltimaSaidaFim { get; set; }
        public decimal? PorcentagemSaida { get; set; }
        /// <summary>
        /// Nullable char, so unlike the S/N flags elsewhere it can be left unset; no pattern limits
        /// its value.
        /// </summary>
        public char? ConsiderarComSaida { get; set; }
    }

    public class PorDemandaFiltroModel
    {
        public int? NroDemanda1 { get; set; }
        public decimal? PercDemanda1 { get; set; }
        public int? NroDemanda2 { get; set; }
        public decimal? PercDemanda2 { get; set; }
        public int? NroDemanda3 { get; set; }
        public decimal? PercDemanda3 { get; set; }
        public int? NroDemanda4 { get; set; }
        public decimal? PercDemanda4 { get; set; }
    }

    public class PecPromocaoDuplicaModel
    {
        public int Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        /// <summary>
        /// Target branches travel as one string, unlike the int source branch; its separator is not
        /// defined here.
        /// </summary>
        public string RevendasDestino { get; set; }
        public int Promocao { get; set; }
    }

    public class PecPromocaoBasePercentualModel
    {
        public int Codigo { get; set; }
        public string? Descricao { get; set; }
    }

    public class PecPromocaoAlteraPrecoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }
        public int usuario { get; set; }
        public int BasePrecoPromocao { get; set; }
        public int? LoteEconomico { get; set; }
        public decimal PctAjuste { get; set; }
        public string CodigoTributacaoS { get; set; }

        /// <summary>
        /// Only 'S' or 'N' match the whole pattern.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char AdicionarIPI { get; set; }
    }

    public class PecPromocaoLegendas
    {
        /// <summary>
        /// Default help text for the discount field; since it is a verbatim string, the leading
        /// spaces of each continuation line are part of the value.
        /// </summary>
        public string Ajuda { get; set; } = @"DESCONTO(%):
                                            Os percentuais positivos irão reduzir da base.
                                            Os percentuais negativos irão adicionar ao valor da base.
                                            EXEMPLO:
                                            Base = Custo Médio, (%) = 10%
                                            CM = R% 5,00 -> Preço Promoção = R$ 4,50
                                            Base = Custo Reposição, (%) = -15%
                                            CR = R$ 10,00 -> Preço Promoção = R$ 11,50";
        /// <summary>
        /// Same verbatim-string caveat: the indentation is kept in the value, and the text is
        /// fixed, not computed from any item.
        /// </summary>
        public string AjudaOpcoes { get; set; } = @"Custo de Reposição = R$ 200,00
                                               Alíquota IPI cadastro do Item = 5%
                                               Percentual de Desconto = -10,00%
                                               Preço Base = 200,00 * 1,1 = R$ 220,00
                                               IPI = Preço Base * 5% = 11,00
                                               Preço final da promoção = R$ 230,00";

    }

    public class RelatorioPromocaoDadosGeralModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Promocao { get; set; }
        public string? DesPromocao { get; set; }
        public string? NomeFantasia { get; set; }
        public string? NomeUsuario { get; set; }
    }

    public class OpcoesPromocaoModel
    {
        /// <summary>
        /// ReadOnly marks the property for component metadata only; the setter still accepts new
        /// text.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        public string Mensagem { get; set; } = "Continuar comprando os Itens da Promoção";

        /// <summary>
        /// Defaults to 'S', so a new instance answers yes unless changed; the pattern accepts only
        /// 'S' or 'N'.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char Opcao { get; set; } = 'S';
    }
}

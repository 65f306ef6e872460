/*
 * Groups request, filter, visibility and result shapes for a vehicle stock/sales analysis and a
 * vehicle cost calculation. CalculoCustoVeiculosModel is the only class here with validation
 * attributes; the rest are plain property bags. ParametrosConsultaAnaliseEstoque carries the query
 * filters. ObterInputsInvisiveisAnaliseEstoqueVendas carries on/off flags for screen elements.
 * ConsultaAnaliseEstoqueResult carries one vehicle row. AnaliseEstoqueVendasRelatorio carries
 * totals per Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CalculoCustoVeiculoRequest
    {
        /// <summary>
        /// Empresas is typed as string, unlike the int Empresa on the other request classes in this
        /// file, so it cannot be passed through as-is where an int is expected.
        /// </summary>
        public string Empresas { get; set; }
        public int Usuario { get; set; }
        public string FamiliaPub { get; set; }
        public string ModeloPub { get; set; }
    }

    public class ValidaCalculoCustoVeiculosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string PerguntaRealizarCalcCusto { get; set; }
    }

    public class CalculoCustoVeiculosModel
    {
        /// <summary>
        /// Range is inclusive at both ends: 0 and 999999 pass, while 1000000 or -1 fails with the
        /// message shown. [Required] only rejects null, which an int can never be, so Range is the
        /// check that actually applies.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Uses the same inclusive rule with a window of 0 to 99, so 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Here [Required] does take effect. A null Veiculo fails, and by default so does an empty
        /// or whitespace-only string. MaxLength(20) rejects anything longer than 20 characters.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
    }

    public class ParametrosAgendamentoConsultaAnaliseEstoque
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class ParametrosConsultaAnaliseEstoque
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string ConRevenda { get; set; }
        /// <summary>
        /// Dates and amounts come as start/end pairs (Ini/Fim, Inicio/Fim). Every one is nullable,
        /// so either end of a pair can be left unset independently.
        /// </summary>
        public DateTime? ConDataDespesaIni { get; set; }
        public DateTime? ConDataDespesaFim { get; set; }
        public int ConOpcao { get; set; }
        public char? ConsiderarDeptoVendas { get; set; }
        public string Receitas { get; set; }
        public char? MostrarTodas { get; set; }
        public string Despesas { get; set; }
        /// <summary>
        /// These bounds are float, while the result row holds amounts as decimal. A float keeps
        /// about seven significant digits, so 1234567.89 is stored as 1234567.875 before any
        /// comparison.
        /// </summary>
        public float? ConValorVendaInicio { get; set; }
        public float? ConValorVendaFim { get; set; }
        public int? Disponibilidade { get; set; }
        public char? VendaDireta { get; set; }
        public int? EscolhaPesquisa { get; set; }
        public string ConteudoPesquisa { get; set; }
        /// <summary>
        /// Marca, Departamento, Cor, Situacao, Vendedor, Combustivel and Portas are strings even
        /// where the matching result field is numeric. For example, Portas is int in
        /// ConsultaAnaliseEstoqueResult.
        /// </summary>
        public string Marca { get; set; }
        public string Departamento { get; set; }
        public string Cor { get; set; }
        public string Situacao { get; set; }
        public string Vendedor { get; set; }
        /// <summary>
        /// NovoUsado is int? here, string in ConsultaAnaliseEstoqueResult and char? in
        /// ResultadoNotaVei. Comparing across these shapes therefore needs an explicit conversion.
        /// </summary>
        public int? NovoUsado { get; set; }
        public DateTime? ConDataCompraInicio { get; set; }
        public DateTime? ConDataCompraFim { get; set; }
        public DateTime? ConDataVendaInicio { get; set; }
        public DateTime? ConDataVendaFim { get; set; }
        public string Combustivel { get; set; }
        public string Portas { get; set; }
        public string ConModelo { get; set; }
        public string ConFamilia { get; set; }
        public string ConEdicao { get; set; }
        public string ConOpcionais { get; set; }
        public float? ValorCompraInicio { get; set; }
        public float? ValorCompraFim { get; set; }
        public float? ValorVendaInicio { get; set; }
        public float? ValorVendaFim { get; set; }
        public char? ConsideraValor { get; set; }
        public char? ListarDadosTitulos { get; set; }
        public char? ListarValoresBonus { get; set; }
        public int? SituacaoVeiculo { get; set; }
        public int? EstoqueCompraEntrada { get; set; }
        public char? GerarRelatorioEmpresa { get; set; }
        public char? GerarRelatorioFamilia { get; set; }
        public char? GerarRelatorioModelo { get; set; }
        public char? CalculaLucroMediaSimples { get; set; }
    }

    public class ObterInputsInvisiveisAnaliseEstoqueVendas
    {
        /// <summary>
        /// All twelve flags are bool with no initializer, so a new instance has every one false
        /// until it is set.
        /// </summary>
        public bool MenuAtendimentoVisivel { get; set; }
        public bool SelRegistroMarcaVisivel { get; set; }
        public bool SelRegistroEmpresaRevendaVisivel { get; set; }
        public bool AlterarPrecoConcessionariaVisivel { get; set; }
        public bool AlterarPrecoConcessionariaConsultaDeCustoVisivel { get; set; }
        public bool MenuFichaAvaliacaoVisivel { get; set; }
        public bool AlterarSituacaoVeiculoVisivel { get; set; }
        public bool AlterarCarClickVisivel { get; set; }
        public bool MenuAgendamentoVisivel { get; set; }
        public bool ExibePrecoMinimoComercializacao { get; set; }
        public bool FiltroListarValoresBonus { get; set; }
        public bool ExibeBonusTabela { get; set; }
    }

    public class ConsultaAnaliseEstoqueResult
    {
        /// <summary>
        /// Numeric fields mix types. Most Val/Valor/Preco fields are decimal, the Pct and FpJuros
        /// fields are double, and counts are int. C# has no implicit conversion between double and
        /// decimal, so arithmetic across them needs casts.
        /// </summary>
        public string NomeFantasia { get; set; }
        public DateTime? DtaGarantiaUsado { get; set; }
        public string Opcionais { get; set; }
        public char? Edicao { get; set; }
        public int Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        public string Veiculo { get; set; }
        public string DescricaoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string Acabamento { get; set; }
        public string Localizacao { get; set; }
        public string DescricaoCor { get; set; }
        public string Combustivel { get; set; }
        public int Portas { get; set; }
        public string Familia { get; set; }
        public string DescricaoFamilia { get; set; }
        public string Marca { get; set; }
        /// <summary>
        /// Dates appear both as DateTime and as preformatted strings (DataVendaString,
        /// DataCompraString). DataVenda/DtaVenda and DataCompra/DtaCompra are separate properties,
        /// so setting one leaves the other unchanged.
        /// </summary>
        public DateTime DataCompra { get; set; }
        public DateTime? DataVenda { get; set; }
        public string DataVendaString { get; set; }
        public string DataCompraString { get; set; }
        public string TipoVenda { get; set; }
        public decimal ValorPresenteVenda { get; set; }
        public decimal? PrecoConcessionaria { get; set; }
        public string Situacao { get; set; }
        public string Modelo { get; set; }
        public char? TempoEstoqueDiferenca { get; set; }
        /// <summary>
        /// Day bands come as start/end pairs per suffix (Cinza, Verde, Azul, Vermelho, Preto), e.g.
        /// QtdDiasInicioVerde with QtdDiasFimVerde. All ten are nullable, and nothing in this class
        /// relates a start to its end.
        /// </summary>
        public int? QtdDiasInicioCinza { get; set; }
        public int? QtdDiasInicioVerde { get; set; }
        public int? QtdDiasInicioAzul { get; set; }
        public int? QtdDiasInicioVermelho { get; set; }
        public int? QtdDiasInicioPreto { get; set; }
        public int? QtdDiasFimVerde { get; set; }
        public int? QtdDiasFimAzul { get; set; }
        public int? QtdDiasFimVermelho { get; set; }
        public int? QtdDiasFimPreto { get; set; }
        public int? QtdDiasFimCinza { get; set; }
        public string Departamento { get; set; }
        public string NovoUsado { get; set; }
        public decimal? ValorCompra { get; set; }
        public int DiasEstoque { get; set; }
        public decimal? ValorCustoContabil { get; set; }
        public decimal? ValDespesas { get; set; }
        public decimal? ValReceitas { get; set; }
        public decimal? ValorHistrorico { get; set; }
        public decimal? ValorPresente { get; set; }
        public int ClienteProposta { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaValidadeListaVw { get; set; }
        public DateTime DtaFatFabrica { get; set; }
        public DateTime? DtaInicioCorrecao { get; set; }
        public DateTime? DtaFimCorrecao { get; set; }
        public DateTime? DtaRecompra { get; set; }
        public decimal? ValCompra { get; set; }
        public string EmpresaNfentrada { get; set; }
        public string RevendaNfentrada { get; set; }
        public string TipoTransacaoNfentrada { get; set; }
        /// <summary>
        /// Entry and exit note fields run in parallel but differ in type: NumeroNotaNfentrada is
        /// long? while NumeroNotaNfsaida is int?. The Empresa and Revenda fields for both sides are
        /// strings here, not int.
        /// </summary>
        public long? NumeroNotaNfentrada { get; set; }
        public string SerieNotaNfentrada { get; set; }
        public int? ContadorNfentrada { get; set; }
        public string EmpresaNfsaida { get; set; }
        public string RevendaNfsaida { get; set; }
        public string TipoTransacaoNfsaida { get; set; }
        public int? NumeroNotaNfsaida { get; set; }
        public string SerieNotaFiscalNfsaida { get; set; }
        public int? ContadorNfsaida { get; set; }
        public decimal? ValComissaoConcessionaria { get; set; }
        /// <summary>
        /// FpJuros1..5 (double?) and FpDias1..5 (int?) form five numbered pairs. Each member is
        /// nullable on its own.
        /// </summary>
        public double? FpJuros1 { get; set; }
        public int? FpDias1 { get; set; }
        public double? FpJuros2 { get; set; }
        public int? FpDias2 { get; set; }
        public double? FpJuros3 { get; set; }
        public int? FpDias3 { get; set; }
        public double? FpJuros4 { get; set; }
        public int? FpDias4 { get; set; }
        public double? FpJuros5 { get; set; }
        public int? FpDias5 { get; set; }
        public string Formula { get; set; }
        public string NotificacaoCredito { get; set; }
        public DateTime? DtaEntrada { get; set; }
        public string PlanoCapitalizacao { get; set; }
        public double? PctPisImporta { get; set; }
        public double? PctCofinsImporta { get; set; }
        public double? PctBasePis { get; set; }
        public decimal? ValHoldback { get; set; }
        public decimal? ValContribuicao { get; set; }
        public decimal? ValFloorPlan { get; set; }
        public decimal? ValBonus { get; set; }
        public string FormulaCusteio { get; set; }
        public string Pacote { get; set; }
        public char? TipoPintura { get; set; }
        public string EdicaoModelo { get; set; }
        public decimal? PrecoPublico { get; set; }
        public string TempoEstoque { get; set; }
        public decimal? ValorVenda { get; set; }
        public decimal? Lucro { get; set; }
        public decimal? PLucro { get; set; }
        public char? ValVeiculoCR { get; set; }
        public string UtilizaPrecoEdicao { get; set; }
        public string UtilizaPrecoPacote { get; set; }
        public decimal PrecoTabela { get; set; }
        public decimal? PrecoMinimoComercializacao { get; set; }
        public decimal? ValDesconto { get; set; }
        public char ImprimeValorOpcionaisRel { get; set; }
        /// <summary>
        /// DiasDiferenca is double while DiasEstoque is int, so only DiasDiferenca can hold a
        /// fractional day count.
        /// </summary>
        public double DiasDiferenca { get; set; }
        public DateTime? DtaEntradaEstoque { get; set; }
        public string CorGrid { get; set; }
        /// <summary>
        /// The char flags Negociado through Reservado, and Disponivel below, are non-nullable, so
        /// an unset flag holds '\0' rather than null.
        /// </summary>
        public char Negociado { get; set; }
        public char Devolucoes { get; set; }
        public char Vendido { get; set; }
        public char VendaDir { get; set; }
        public char Pedido { get; set; }
        public char TemProposta { get; set; }
        public char Contabil { get; set; }
        public char Transito { get; set; }
        public char Reservado { get; set; }
        public string Cliente { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public decimal OutrasDespesas { get; set; }
        public string Identificacao { get; set; }
        public int KmAtual { get; set; }
        public string DtaVencimento { get; set; }
        public string ExibeSiteCarClick { get; set; }
        public string Vendedor { get; set; }
        public string DesTipoComercializacao { get; set; }
        public decimal PrecoVistaPresente { get; set; }
        public decimal PrecoVistaHistorico { get; set; }
        public decimal DescontoEntrada { get; set; }
        public decimal ValorVendaNotaSaida { get; set; }
        public DateTime DtaCompra { get; set; }
        public decimal Bonus { get; set; }
        public string Status { get; set; }
        public string SitVeic { get; set; }
        public string StatusAdiantamento { get; set; }
        public decimal ValorRealVenda { get; set; }
        public char Disponivel { get; set; }
        public string PercTabela { get; set; }
        public decimal ValBaseICMRetido { get; set; }
        public decimal DifTotalBase { get; set; }
        public decimal CreditoICMSSt { get; set; }
    }

    public class AnaliseEstoqueVendasRelatorio
    {
        /// <summary>
        /// Every total is nullable, so a total can be null rather than 0. TotalQtd is the only
        /// integer total; the rest are decimal.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public int? TotalQtd { get; set; }
        public decimal? TotalValorVenda { get; set; }
        public decimal? TotalValorHistorico { get; set; }
        public decimal? TotalValorPresente { get; set; }
        public decimal? TotalLucro { get; set; }
        public decimal? TotalPLucro { get; set; }
        public decimal? TotalCustoContabil { get; set; }
    }
}

/*
 * Builds a dealer-qualification report. ExecutaProcesso runs a fixed sequence of count and money
 * indicators, appends one IndicadorInfo row per result, reads some of those rows back by position
 * and adds percentage rows computed from them. The ExecutaDetalhamento* methods take an indicator
 * Codigo and return the records behind it. Each IndicadorNN method has two modes chosen by
 * detalhamento: false runs the query and returns its value as text, and true returns SQL text that
 * the caller runs with its own parameters. Most indicators hand off to SQL* builders that assemble
 * Oracle or SQL Server text from the CAC_PARAMETRO lists, the FormaAteVeiculo code, the N/U/C list
 * and a survey-exclusion fragment. BloqueiaPecas is checked before any indicator runs.
 */
using MelveLin.DTO.Models.DealerQualification;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System;
using System.Linq;
using MelveLin.ExceptionManager;

namespace MelveLin.Modulos.DealerQualification
{
  /// <summary>
  /// Every query goes through the DbContext inherited from BaseModulo, using Obter for a single
  /// value or row and ObterLista for rows. The only fields are the dialect name and a
  /// ResumoGeralModulo that builds new/used filters. A detail method gives rows matching a summary
  /// row only when it receives the same request values and the same three flags.
  /// </summary>
  public class IndicadoresPontoFocalModulo : BaseModulo
  {
    /// <summary>
    /// Dialect name placed into SQL text: "SQLSERVER" when DbContext.IsSqlServer() is true,
    /// otherwise "ORACLE". The FENLEMEXUtils date-literal helpers receive it, and Indicador22A and
    /// the diario branches test it. Other builders call DbContext.IsOracle() directly, so this file
    /// uses two separate dialect checks.
    /// </summary>
    private string bancoDeDados => DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
    /// <summary>
    /// Supplies the new/used SQL conditions. MontaNovoUsado serves the builders that place the
    /// filter without an alias. MontaNovoUsadoComPrefixo serves the hand-written selects and
    /// receives an explicit alias, VV for the vehicle or CC for the contact.
    /// </summary>
    private readonly ResumoGeralModulo resumoGeral = new ResumoGeralModulo();

    /// <summary>
    /// Returns the VEI_TIPO_RETORNO codes of one company, with their descriptions, as a
    /// multi-select list. pFiltro.Selecionados carries keys that were already chosen into the
    /// selector.
    /// </summary>
    public SelRegistro SelRegistroPontoFocal(SelRegistroFiSeguroDespachante pFiltro)
    {
      // Empresa is written into the command text as a literal instead of being bound. Ordering by
      // TIPO_RETORNO keeps the list in a stable order.
      string strCommand = $@"select TIPO_RETORNO as TipoRetorno,
                                        DES_TIPO_RETORNO as DesTipoRetorno
                                   from VEI_TIPO_RETORNO
                                  where EMPRESA = {pFiltro.Empresa}
                                  order by TIPO_RETORNO";

      // fCampoChave and fCampoDescricao must match the aliases in strCommand (TipoRetorno and
      // DesTipoRetorno). Colunas gives the two headers in the same order as the select list, and
      // fMultiplaEscolha lets the user pick several codes.
      SelRegistro selFiltro = new SelRegistro
      {
        fChaveTipoString = false,
        fCampoChave = "TipoRetorno",
        fCampoDescricao = "DesTipoRetorno",
        fSeparadorCampo = ".",
        fSeparadorRegistro = ",",
        fCommandText = strCommand,
        Colunas = new string[] { "Tipo Retorno", "Descrição Tipo retorno" },
        fIndice = 0,
        fMultiplaEscolha = true,
        fSelecionados = pFiltro.Selecionados
      };

      // execute() runs before the return, so the caller gets a selector that has already been run.
      selFiltro.execute();
      return selFiltro;
    }

    /// <summary>
    /// Drill-down for the codes whose detail SQL is wrapped by ComplementaSQLDetalhamento and
    /// carries PROVIDENCIA/DES_PROVIDENCIA columns. indice is the Codigo that ExecutaProcesso puts
    /// on each indicator row, for example "2.1". The three flags must match those used for the
    /// summary, or the new/used filter will differ.
    /// </summary>
    public List<RetornoDetalhamentoComProvidencia> ExecutaDetalhamentoProvidencia(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
    {
      // These are the same two lookups ExecutaProcesso makes. The VEI_PARAMETRO contact form later
      // goes into NOT IN lists, and the N/U/C list becomes the new/used filter.
      string strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      string strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);

      // The builders read the dealer, contact form, new/used list and date range from this
      // request. The dates keep any time part here. Only the bound :dtaIni/:dtaFim below are cut
      // to the day.
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        NovoUsado = strNovoUsado,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      string sql = "";

      // Every case passes detalhamento: true, so the indicator returns SQL text instead of a
      // count. Code 2.6 returns the same text as 2.3 in this mode (see Indicador09A). An indice
      // that matches no case leaves sql empty.
      switch (indice)
      {
        case "1.1":
          sql = Indicador01A(indRequest, detalhamento: true);
          break;
        case "1.4":
          sql = Indicador03A(indRequest, detalhamento: true);
          break;
        case "2.1":
          sql = Indicador04A(indRequest, detalhamento: true);
          break;
        case "2.3":
          sql = Indicador06A(indRequest, detalhamento: true);
          break;
        case "2.6":
          sql = Indicador09A(indRequest, detalhamento: true);
          break;
        case "3.2":
          sql = Indicador11A(indRequest, detalhamento: true);
          break;
        case "4.1":
          sql = Indicador15A(indRequest, detalhamento: true);
          break;
        case "4.2":
          sql = Indicador16A(indRequest, detalhamento: true);
          break;
        case "4.3":
          sql = Indicador17A(indRequest, detalhamento: true);
          break;
        case "4.4":
          // Codes 4.4 and 4.5 take the chosen return-type list. ListaTipoRetorno turns it into
          // numbers and writes them straight into the IN (...) clause.
          sql = Indicador18A(indRequest, detalhamento: true, tipoRetorno: request.Seguro);
          break;
        case "4.5":
          sql = Indicador19A(indRequest, detalhamento: true, tipoRetorno: request.Despachante);
          break;
        default:
          break;
      }

      // One parameter object serves every case, and each SQL uses only the names it contains,
      // mainly :empresa, :revenda, :dtaIni and :dtaFim. .Date truncates both dates, so BETWEEN
      // compares against midnight of DataFim.
      return DbContext.ObterLista<RetornoDetalhamentoComProvidencia>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date,
        TIPO_RETORNO_SEGURO = request.Seguro,
        TIPO_RETORNO_DESPACHANTE = request.Despachante
      });
    }

    /// <summary>
    /// Drill-down for 2.4 and 2.5, whose fragments come from SQLContatosPerseguicao and
    /// SQLContatosPerseguicaoVendidos. Those fragments add no columns before FROM. Their rows
    /// therefore carry only the contact columns that ComplementaSQLDetalhamento selects, which is
    /// the shape RetornoDetalhamentoUm receives.
    /// </summary>
    public List<RetornoDetalhamentoUm> ExecutaDetalhamentoUm(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
    {
      string strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      string strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);

      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        NovoUsado = strNovoUsado,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      string sql = "";

      // Only these two codes are routed here. Any other indice leaves sql empty.
      switch (indice)
      {
        case "2.4":
          sql = Indicador07A(indRequest, detalhamento: true);
          break;
        case "2.5":
          sql = Indicador08A(indRequest, detalhamento: true);
          break;
        default:
          break;
      }

      // The binding set is the same as in the other detail methods. Both SQL texts reached here
      // refer to :empresa, :revenda, :dtaIni and :dtaFim.
      return DbContext.ObterLista<RetornoDetalhamentoUm>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date,
        TIPO_RETORNO_SEGURO = request.Seguro,
        TIPO_RETORNO_DESPACHANTE = request.Despachante
      });
    }

    /// <summary>
    /// Drill-down for 1.2 and 2.2. These two indicators write their own select list (contact,
    /// proposal, vehicle, client name, seller) instead of going through ComplementaSQLDetalhamento,
    /// which is why they map to a separate row type.
    /// </summary>
    public List<RetornoDetalhamentoDois> ExecutaDetalhamentoDois(ExecutaProcessoRequest request, string indice, bool novoVarejo, bool usados, bool vendasCorp)
    {
      string strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      string strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);

      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        NovoUsado = strNovoUsado,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      string sql = "";

      // Indicador01B writes the company, dealer and dates into its text as literals. Of the two
      // codes, only 2.2 refers to the bound values below.
      switch (indice)
      {
        case "1.2":
          sql = Indicador01B(indRequest, detalhamento: true);
          break;
        case "2.2":
          sql = Indicador05A(indRequest, detalhamento: true);
          break;
        default:
          break;
      }

      return DbContext.ObterLista<RetornoDetalhamentoDois>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date,
        TIPO_RETORNO_SEGURO = request.Seguro,
        TIPO_RETORNO_DESPACHANTE = request.Despachante
      });
    }

    /// <summary>
    /// Drill-down for indicator 1.3 only. Its SQL binds :dtaIni/:dtaFim, which the object below
    /// supplies.
    /// </summary>
    public List<RetornoDetalhamentoComNegociacao> ExecutaDetalhamentoNegociacao(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
    {
      // Indicador02A runs a count before choosing its text, so this detail path also makes that
      // database call.
      string strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      string strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        NovoUsado = strNovoUsado,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      // The text returned depends on that count. If no test-drive sale falls in the range, the
      // text lists sales whose CAC_INTERESSE record has TESTE_DRIVE_NU N or U instead, and that
      // variant has no VENDEDOR column.
      string sql = Indicador02A(indRequest, detalhamento: true);

      return DbContext.ObterLista<RetornoDetalhamentoComNegociacao>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date,
        TIPO_RETORNO_SEGURO = request.Seguro,
        TIPO_RETORNO_DESPACHANTE = request.Despachante
      });
    }

    /// <summary>
    /// Drill-down for 3.1 only. Indicador10A's detail text is a three-branch UNION ALL with its own
    /// PROV, DESCRICAO, NOME and VENDEDOR columns. ComplementaSQLDetalhamento does not wrap it.
    /// </summary>
    public List<RetornoDetalhamentoComProvidenciaDois> ExecutaDetalhamentoProvidenciaDois(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
    {
      string strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      string strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        NovoUsado = strNovoUsado,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      string sql = Indicador10A(indRequest, detalhamento: true);

      return DbContext.ObterLista<RetornoDetalhamentoComProvidenciaDois>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date,
        TIPO_RETORNO_SEGURO = request.Seguro,
        TIPO_RETORNO_DESPACHANTE = request.Despachante
      });
    }

    /// <summary>
    /// Drill-down for 5.1, giving item-level stock rows. The contact form and the new/used list are
    /// not set because the stock SQL does not use them.
    /// </summary>
    public List<RetornoTotalEstoque> ExecutaDetalhamentoTotalEstoque(ExecutaProcessoRequest request)
    {
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      // Indicador20A chooses between live stock and a monthly snapshot by comparing today's month
      // with DataFim's month. The same request can therefore return different rows depending on
      // the day it runs.
      string sql = Indicador20A(indRequest, detalhamento: true);

      // anoF/mesF are the demand month of DataFim. anoU/mesU are the year and month of the day
      // after DataFim.Date.UltimoDia(), the same derivation Indicador20A makes internally. When
      // UltimoDia() returns the month's last day, a DataFim in March gives mesF 3 and mesU 4, and
      // a December DataFim moves anoU to the next year.
      return DbContext.ObterLista<RetornoTotalEstoque>(sql, new
      {
        request.Empresa,
        request.Revenda,
        Data_Inicio = request.DataInicio.Date,
        Data_Fim = request.DataFim.Date,
        anoF = request.DataFim.Year,
        mesF = request.DataFim.Month,
        anoU = request.DataFim.Date.UltimoDia().AddDays(1).Year,
        mesU = request.DataFim.Date.UltimoDia().AddDays(1).Month
      });
    }

    /// <summary>
    /// Drill-down for 5.2: one row per invoice item with its signed average cost. Exits add and
    /// subtype-D entries subtract, as in the summary sum, so the rows add up to the 5.2 value.
    /// </summary>
    public List<RetornoTotalVendas> ExecutaDetalhamentoTotalVendas(ExecutaProcessoRequest request)
    {
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };

      string sql = Indicador21A(indRequest, detalhamento: true);

      return DbContext.ObterLista<RetornoTotalVendas>(sql, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DataInicio.Date,
        dtaFim = request.DataFim.Date
      });
    }

    /// <summary>
    /// Drill-down for 5.3. The bound values must reproduce what Indicador22A binds in its own count
    /// path, or the item list will not match the total.
    /// </summary>
    public List<RetornoTotalEstoqueObsoleto> ExecutaDetalhamentoTotalEstoqueObsoleto(ExecutaProcessoRequest request)
    {
      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        DtaContatoIni = request.DataInicio,
        DtaContatoFim = request.DataFim
      };
      // The snapshot month is the month after DataInicio. A March start gives Mes 4 in the same
      // year, and a December start moves Ano to the next year.
      DateTime dtPar = indRequest.DtaContatoIni.Date.AddMonths(1);
      string sql = Indicador22A(indRequest, detalhamento: true);

      // The SQL refers to :ano, :mes, :dtaIni, :dtaFim, :empresa and :revenda. Here DtaIni carries
      // the year of DataInicio and DtaFim the month of DataFim, and the SQL compares them with
      // PEC_DEMANDA_HISTORICA.ANO and .MES, as the count path does.
      return DbContext.ObterLista<RetornoTotalEstoqueObsoleto>(sql, new
      {
        request.Empresa,
        request.Revenda,
        Ano = dtPar.Year,
        Mes = dtPar.Month,
        DtaNovoMesAno = dtPar.Year,
        DtaNovoMes = dtPar.Month,
        DtaIni = request.DataInicio.Year,
        DtaFim = request.DataFim.Month,
      });
    }

    /// <summary>
    /// Builds the whole report as one flat list. The rows are, in order: header rows, section
    /// titles and spacers, one row per indicator with its Codigo for drill-down, and finally the
    /// derived percentage rows. Every indicator runs its own queries one after another, and several
    /// run CAC_PARAMETRO and other lookups again, so one call makes many database round trips.
    /// </summary>
    public List<IndicadorInfo> ExecutaProcesso(ExecutaProcessoRequest request, bool novoVarejo, bool usados, bool vendasCorp)
    {
      List<IndicadorInfo> dados = new List<IndicadorInfo>();

      // The brand flag decides two things: whether header row 0.1 is added, and the drive label
      // strTd. Row 0.1 is the only optional row, so every positional read of dados below is one
      // higher when the flag is true.
      bool fCNMarcaVW = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda, null) == "VW";

      // Both return-type lists must be present before any query runs. BeltaroException receives
      // code 412 here.
      if (string.IsNullOrEmpty(request.Seguro) || string.IsNullOrEmpty(request.Despachante))
        throw new BeltaroException("Preencha todos os parâmetros para continuar.", null, 412);

      var strFormaAteVeiculo = FormaAteVeiculo(request.Empresa, request.Revenda);
      // The values are derived as in the detail methods, so summary and drill-down apply the same
      // filters when the same flags are sent.
      var strNovoUsado = RetornaNovoUsado(novoVarejo, usados, vendasCorp);

      IndicadorRequest indRequest = new IndicadorRequest
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        NovoUsado = strNovoUsado,
        FormaAteVeiculo = strFormaAteVeiculo.ToInt(),
        DtaContatoFim = request.DataFim,
        DtaContatoIni = request.DataInicio
      };

      // strTd only changes descriptions. The SQL for drives is the same with either label.
      string strTd = "";
      if (fCNMarcaVW)
      {
        strTd = "Best-Drive";
      }
      else
      {
        strTd = "Test-Drive";
      }

      // Each vlrResultadoX keeps one indicator's text value for the ratio rows at the end. The
      // values are read back from dados by position, so each index must point at that indicator's
      // row.
      string vlrResultado;
      string vlrResultadoAux;
      string vlrResultadoB;
      string vlrResultadoBAux;
      string vlrResultadoD;
      string vlrResultadoG;
      string vlrResultadoH;
      string vlrResultadoI;
      string vlrResultadoL;
      string vlrResultadoM;
      string vlrResultadoN;
      string vlrResultadoO;
      string vlrResultadoP;
      string vlrResultadoQ;
      string vlrResultadoR;
      string vlrResultadoS;
      string vlrResultadoT;
      string vlrResultadoU;
      string vlrResultadoV;
      string vlrResultadoX;
      string vlrResultadoY;
      string vlrResultadoZ;

      // The stock-classification check runs before any indicator, and a non-empty message aborts
      // the report. The dealer number is passed both as revenda and as the one-item list
      // revendaRel. tipoRel stays empty, so dtaFim is not shifted and the PEC_PARAMETRO filter
      // comes from SQLEmpresaRevendaFENLEMEXUtils.
      string sqlBlocked = BloqueiaPecas(request.DataFim, request.Empresa, request.Revenda, request.Revenda.ToString());

      // This path passes code 0, unlike the 412 used for missing return types.
      if (!string.IsNullOrEmpty(sqlBlocked))
        throw new BeltaroException(sqlBlocked, null, 0);

      // This is an inner join with VWB_PARAMETRO, so a dealer without a row there gets no row from
      // this query.
      string sqlVwmParametro = @"SELECT GR.NOME_FANTASIA NomeFantasia,
                                VP.NUMERO_DN NumeroDN,
                                GR.CIDADE Cidade
                           from GER_REVENDA GR
                     inner join VWB_PARAMETRO VP
                             on (VP.EMPRESA = GR.EMPRESA and
                                 VP.REVENDA = GR.REVENDA)
                          where GR.EMPRESA = :Empresa
                            and GR.REVENDA = :Revenda";

      // NomeFantasia supplies row 0.2.
      VwmParametroResult vwmParametro = DbContext.Obter<VwmParametroResult>(sqlVwmParametro, new
      {
        request.Empresa,
        request.Revenda,
      });

      // Row 0.1 exists only under the brand flag, and it is the reason for every two-way index
      // below.
      if (fCNMarcaVW)
      {
        dados.Add(new IndicadorInfo
        {
          Id = 0.1,
          Grupo = "Dados Gerais",
          Descricao = "Concessionário (DN)",
          Valor = ProcessoBuscaDNVW(request.Empresa, request.Revenda),
          Codigo = "-",
        });
      }

      dados.Add(new IndicadorInfo
      {
        Id = 0.2,
        Grupo = "Dados Gerais",
        Descricao = "Nome da Concessionária",
        Valor = vwmParametro.NomeFantasia,
        Codigo = "-",
      });

      // Both ends of the period use the dd/MM/yyyy pattern.
      dados.Add(new IndicadorInfo
      {
        Id = 0.3,
        Grupo = "Dados Gerais",
        Descricao = "Período",
        Valor = request.DataInicio.ToString("dd/MM/yyyy") + " a " + request.DataFim.Date.ToString("dd/MM/yyyy"),
        Codigo = "-",
      });

      dados.Add(new IndicadorInfo
      {
        Id = 0.4,
        Grupo = "Dados Gerais",
        Descricao = "Versão",
        Valor = "Bravos v2.0",
        Codigo = "-",
      });

      // Rows with empty Valor and Codigo are section titles (Id ending .99) or spacers (Id ending
      // .98). They still take positions in dados.
      dados.Add(new IndicadorInfo
      {
        Id = 0.99,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "Oportunidade de Sucesso - 'Sendo Compreendido'",
        Valor = "",
        Codigo = "",
      });

      // In summary mode the indicator returns its count as text, or "0" when the result is empty.
      vlrResultado = Indicador01A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 1,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "Total dos Atendimentos com Levantamento de Necessidades (#)",
        Valor = vlrResultado,
        Codigo = "1.1"
      });

      // Without the brand row the earlier rows sit at positions 0 to 3 (0.2, 0.3, 0.4, 0.99), so
      // this row is at 4. With the brand row every position shifts by one, giving 5.
      if (fCNMarcaVW)
        vlrResultadoAux = dados[5].Valor;
      else
        vlrResultadoAux = dados[4].Valor;

      // Code 1.2 counts sold new vehicles whose contact answered one of the configured
      // questionnaires. Its value comes back below as vlrResultadoBAux.
      vlrResultadoB = Indicador01B(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 1.01,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "Total de veículos novos vendidos com levantamento de necessidades (#)",
        Valor = vlrResultadoB,
        Codigo = "1.2"
      });

      if (fCNMarcaVW)
        vlrResultadoBAux = dados[6].Valor;
      else
        vlrResultadoBAux = dados[5].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 1.98,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      dados.Add(new IndicadorInfo
      {
        Id = 1.99,
        Grupo = "1. Qualificação de Vendas",
        Descricao = $"Oportunidade de Sucesso - 'A experiência do {strTd}'",
        Valor = "",
        Codigo = "",
      });

      // Code 1.3 runs a test-drive count first. When that count is zero it switches to a count
      // based on CAC_INTERESSE.
      vlrResultado = Indicador02A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 2,
        Grupo = "1. Qualificação de Vendas",
        Descricao = $"Total de Vendas para Clientes que Realizaram '{strTd}'",
        Valor = vlrResultado,
        Codigo = "1.3"
      });

      if (fCNMarcaVW)
        vlrResultadoD = dados[9].Valor;
      else
        vlrResultadoD = dados[8].Valor;

      // Code 1.4 counts drives in the range, taking the first sequence per contact and
      // VERIFICADOR.
      vlrResultado = Indicador03A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 3,
        Grupo = "1. Qualificação de Vendas",
        Descricao = $"Total de '{strTd}' Realizados (#)",
        Valor = vlrResultado,
        Codigo = "1.4"
      });

      if (fCNMarcaVW)
        vlrResultadoG = dados[10].Valor;
      else
        vlrResultadoG = dados[9].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 3.99,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Oportunidade de Sucesso - 'Fechando Negócio'",
        Valor = "",
        Codigo = "",
      });

      // Code 2.1 adds five first-visit counts, one each from the spontaneous, phone, web, lead and
      // workshop builders.
      vlrResultado = Indicador04A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 4,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total dos Atendimentos em 1ª Visita (#)",
        Valor = vlrResultado,
        Codigo = "2.1"
      });

      if (fCNMarcaVW)
        vlrResultadoH = dados[12].Valor;
      else
        vlrResultadoH = dados[11].Valor;

      // The 2.2 value, read back as vlrResultadoI, is the numerator of rows 6.1 and 15.1 and the
      // denominator of rows 16.2, 17.1, 18.1 and 19.1.
      vlrResultado = Indicador05A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 5,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total de Veículos Novos Vendidos (#)",
        Valor = vlrResultado,
        Codigo = "2.2"
      });

      if (fCNMarcaVW)
        vlrResultadoI = dados[13].Valor;
      else
        vlrResultadoI = dados[12].Valor;

      // Code 2.3 is 2.1's total plus another spontaneous-origin count; see Indicador06A.
      vlrResultado = Indicador06A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 6,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total de Atendimentos (1ª Visitas e Retornos) (#)",
        Valor = vlrResultado,
        Codigo = "2.3"
      });

      if (fCNMarcaVW)
        vlrResultadoL = dados[14].Valor;
      else
        vlrResultadoL = dados[13].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 6.98,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      dados.Add(new IndicadorInfo
      {
        Id = 6.99,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Oportunidade de Sucesso - 'Sendo Lembrado'",
        Valor = "",
        Codigo = "",
      });

      // Code 2.4 counts contacts that have a valid presencial providence and a later providence by
      // one of the UsuarioResgate users.
      vlrResultado = Indicador07A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 7,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total de Acompanhamentos Realizados (#)",
        Valor = vlrResultado,
        Codigo = "2.4"
      });

      if (fCNMarcaVW)
        vlrResultadoM = dados[17].Valor;
      else
        vlrResultadoM = dados[16].Valor;

      // Code 2.5 counts distinct contacts, since its builder selects count(distinct CC.CONTATO).
      vlrResultado = Indicador08A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 8,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total de Vendas de Veículos Novos Após o Acompanhamento (#)",
        Valor = vlrResultado,
        Codigo = "2.5"
      });

      if (fCNMarcaVW)
        vlrResultadoN = dados[18].Valor;
      else
        vlrResultadoN = dados[17].Valor;

      // Code 2.6 is 2.3 minus 2.2. Indicador09A runs both indicators again to get it.
      vlrResultado = Indicador09A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 9,
        Grupo = "2. Controle de Fluxo de Loja",
        Descricao = "Total de Atendimentos sem Venda (#)",
        Valor = vlrResultado,
        Codigo = "2.6"
      });

      if (fCNMarcaVW)
        vlrResultadoO = dados[19].Valor;
      else
        vlrResultadoO = dados[18].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 9.99,
        Grupo = "3. CRM",
        Descricao = "Oportunidade de Sucesso - 'Desejando um Veículo'",
        Valor = "",
        Codigo = "",
      });

      // Code 3.1 is the sum of the three UNION ALL branch counts inside Indicador10A.
      vlrResultado = Indicador10A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 10,
        Grupo = "3. CRM",
        Descricao = "Total de Atendimentos Presenciais de Clientes Prospectados no Mês (#)",
        Valor = vlrResultado,
        Codigo = "3.1"
      });

      if (fCNMarcaVW)
        vlrResultadoP = dados[21].Valor;
      else
        vlrResultadoP = dados[20].Valor;

      // Code 3.2 adds five counts: web with ATIVO_PASSIVO 'A' and 'P', phone with 'A' and 'P', and
      // lead origin.
      vlrResultado = Indicador11A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 11,
        Grupo = "3. CRM",
        Descricao = "Total de Contatos Não Presenciais (WEB, Telefone e Prospecção) (#)",
        Valor = vlrResultado,
        Codigo = "3.2"
      });

      if (fCNMarcaVW)
        vlrResultadoQ = dados[22].Valor;
      else
        vlrResultadoQ = dados[21].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 14.99,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Oportunidade de Sucesso - 'Recebendo a oferta do veículo novo'",
        Valor = "",
        Codigo = "",
      });

      // Code 4.1 counts sold proposals that carry an accessory whose stock group has
      // IDENTIFICACAO_GRUPO 'A' and GRUPO_DA_MONTADORA 'S'.
      vlrResultado = Indicador15A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 15,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Quantidade de Veículos Vendidos com Acessórios Originais VW (#)",
        Valor = vlrResultado,
        Codigo = "4.1"
      });

      if (fCNMarcaVW)
        vlrResultadoR = dados[24].Valor;
      else
        vlrResultadoR = dados[23].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 15.98,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      // Code 4.2 counts the first VEI_FORMACAO per contact and VERIFICADOR in the range.
      vlrResultado = Indicador16A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 16,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Total de Negociações Realizadas (#)",
        Valor = vlrResultado,
        Codigo = "4.2"
      });

      if (fCNMarcaVW)
        vlrResultadoS = dados[26].Valor;
      else
        vlrResultadoS = dados[25].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 16.98,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      dados.Add(new IndicadorInfo
      {
        Id = 16.99,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Oportunidade de Sucesso - 'Entendendo as opções de F&I'",
        Valor = "",
        Codigo = "",
      });

      // Code 4.3 counts negotiations whose finance company does not have BANCO_EXTERNO 'S'.
      vlrResultado = Indicador17A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 17,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Total de Veículos Vendidos com Financiamento (#)",
        Valor = vlrResultado,
        Codigo = "4.3"
      });

      if (fCNMarcaVW)
        vlrResultadoT = dados[29].Valor;
      else
        vlrResultadoT = dados[28].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 17.98,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      // The Seguro and Despachante lists become the tipoRetorno of 4.4 and 4.5. Their non-empty
      // check at the top is what makes these calls run with a list.
      vlrResultado = Indicador18A(indRequest, tipoRetorno: request.Seguro);
      dados.Add(new IndicadorInfo
      {
        Id = 18,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Total de Veículos Vendidos com Seguro (#)",
        Valor = vlrResultado,
        Codigo = "4.4"
      });

      if (fCNMarcaVW)
        vlrResultadoU = dados[31].Valor;
      else
        vlrResultadoU = dados[30].Valor;

      dados.Add(new IndicadorInfo
      {
        Id = 18.98,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "",
        Valor = "",
        Codigo = "",
      });

      vlrResultado = Indicador19A(indRequest, tipoRetorno: request.Despachante);
      dados.Add(new IndicadorInfo
      {
        Id = 19,
        Grupo = "4. Gestão de Venda de Agregados",
        Descricao = "Total de Veículos Vendidos com Despachante (#)",
        Valor = vlrResultado,
        Codigo = "4.5"
      });

      if (fCNMarcaVW)
        vlrResultadoV = dados[33].Valor;
      else
        vlrResultadoV = dados[32].Valor;

      // Codes 5.1 to 5.3 are money sums that may come back with decimals. RetornaIdAux swaps '.'
      // for ',' before parsing them.
      vlrResultado = Indicador20A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 20,
        Grupo = "5. Gestão de Estoque",
        Descricao = "Total do Estoque (Custo Médio) (R$)",
        Valor = vlrResultado,
        Codigo = "5.1"
      });

      if (fCNMarcaVW)
        vlrResultadoX = dados[34].Valor;
      else
        vlrResultadoX = dados[33].Valor;

      // Code 5.2 is the period's sales at average cost, with subtype-D returns subtracted.
      vlrResultado = Indicador21A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 21,
        Grupo = "5. Gestão de Estoque",
        Descricao = "Total das Vendas (Custo Médio) (R$)",
        Valor = vlrResultado,
        Codigo = "5.2"
      });

      if (fCNMarcaVW)
        vlrResultadoY = dados[35].Valor;
      else
        vlrResultadoY = dados[34].Valor;

      // Code 5.3 is the value of stock whose last sale is at least 360 days old, or that has never
      // been sold.
      vlrResultado = Indicador22A(indRequest);
      dados.Add(new IndicadorInfo
      {
        Id = 22,
        Grupo = "5. Gestão de Estoque",
        Descricao = "Valor Total do Estoque Obsoleto (Custo Médio) (R$)",
        Valor = vlrResultado,
        Codigo = "5.3"
      });

      if (fCNMarcaVW)
        vlrResultadoZ = dados[36].Valor;
      else
        vlrResultadoZ = dados[35].Valor;

      // --------------------------------------------------------
      // Linha Fixa Variavel No Relatório
      // --------------------------------------------------------

      dados.Add(new IndicadorInfo
      {
        Id = 1.1,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "Taxa de realização do Levantamento de Necessidades (%)",
        Valor = RetornaIdAux(1, vlrResultadoL, vlrResultadoAux).ToString(),
        Codigo = ""
      });

      // Derived rows call RetornaIdAux(1, A, B), which returns B / A × 100, so the second argument
      // is the numerator. Row 1.1 above divides the 1.1 count by total visits (L). This row
      // divides the 1.2 count by the 1.1 count: 50 out of 200 gives 25. Rows 1.1 and 1.2 skip
      // Math.Round and show the full double text.
      dados.Add(new IndicadorInfo
      {
        Id = 1.2,
        Grupo = "1. Qualificação de Vendas",
        Descricao = "Taxa de conversão do Levantamento de Necessidades (%)",
        Valor = RetornaIdAux(1, vlrResultadoAux, vlrResultadoBAux).ToString(),
        Codigo = ""
      });

      // Drive-client sales (D) over drives done (G): D 30 and G 120 give 25. Math.Round with no
      // digits returns a whole number, with ties going to even.
      dados.Add(new IndicadorInfo
      {
        Id = 3.1,
        Grupo = "1. Qualificação de Vendas",
        Descricao = $"Taxa de conversão de {strTd} (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoG, vlrResultadoD)).ToString(),
        Codigo = ""
      });

      // Drives done (G) over total visits (L): 120 drives in 400 visits give 30.
      dados.Add(new IndicadorInfo
      {
        Id = 3.2,
        Grupo = "1. Qualificação de Vendas",
        Descricao = $"Taxa de realização de {strTd} (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoL, vlrResultadoG)).ToString(),
        Codigo = ""
      });

      // New-vehicle sales (I) over first visits (H): 35 sales from 70 first visits give 50.
      dados.Add(new IndicadorInfo
      {
        Id = 6.1,
        Grupo = "2. Controle de fluxo de loja",
        Descricao = "Taxa de conversão de vendas - 1ª Visita (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoH, vlrResultadoI)).ToString(),
        Codigo = ""
      });

      // Sales after follow-up (N) over follow-ups (M).
      dados.Add(new IndicadorInfo
      {
        Id = 8.1,
        Grupo = "2. Controle de fluxo de loja",
        Descricao = "Taxa de conversão do Acompanhamento (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoM, vlrResultadoN)).ToString(),
        Codigo = ""
      });

      // Follow-ups (M) over visits without sale (O).
      dados.Add(new IndicadorInfo
      {
        Id = 9.1,
        Grupo = "2. Controle de fluxo de loja",
        Descricao = "Taxa de realização do Acompanhamento (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoO, vlrResultadoM)).ToString(),
        Codigo = ""
      });

      // Prospected presencial visits (P) over non-presencial contacts (Q).
      dados.Add(new IndicadorInfo
      {
        Id = 11.1,
        Grupo = "3. CRM",
        Descricao = "Taxa de comparecimento (WEB, Telefone e Prospecção)(%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoQ, vlrResultadoP)).ToString(),
        Codigo = ""
      });

      // New-vehicle sales (I) over negotiations (S): 35 from 70 gives 50.
      dados.Add(new IndicadorInfo
      {
        Id = 15.1,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Taxa de conversão de negociação (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoS, vlrResultadoI)).ToString(),
        Codigo = ""
      });

      // Negotiations (S) over total visits (L).
      dados.Add(new IndicadorInfo
      {
        Id = 16.1,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Taxa de realização de negociação (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoL, vlrResultadoS)).ToString(),
        Codigo = ""
      });

      // Vehicles sold with original accessories (R) over new-vehicle sales (I).
      dados.Add(new IndicadorInfo
      {
        Id = 16.2,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Penetration de acessórios originais (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoI, vlrResultadoR)).ToString(),
        Codigo = ""
      });

      // Financed sales (T) over new-vehicle sales (I).
      dados.Add(new IndicadorInfo
      {
        Id = 17.1,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Penetration de financiamento (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoI, vlrResultadoT)).ToString(),
        Codigo = ""
      });

      // Sales with insurance (U) over new-vehicle sales (I).
      dados.Add(new IndicadorInfo
      {
        Id = 18.1,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Penetration de seguro (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoI, vlrResultadoU)).ToString(),
        Codigo = ""
      });

      // Sales with a dispatcher return type (V) over new-vehicle sales (I).
      dados.Add(new IndicadorInfo
      {
        Id = 19.1,
        Grupo = "4. Gestão de venda de agregados",
        Descricao = "Penetration de despachante (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoI, vlrResultadoV)).ToString(),
        Codigo = ""
      });

      // Obsolete stock (Z) over total stock (X) as a percentage. Rounding to a whole number
      // happens before the N2 format, so the two decimals shown are zeros, for example 12 shown as
      // "12.00" or "12,00" depending on culture.
      dados.Add(new IndicadorInfo
      {
        Id = 22.1,
        Grupo = "5. Gestão de estoque",
        Descricao = "Percentual de estoque obsoleto (360 dias) (%)",
        Valor = Math.Round(RetornaIdAux(1, vlrResultadoX, vlrResultadoZ)).ToString("N2"),
        Codigo = ""
      });

      // Mode 2 multiplies sales over stock by 12: stock 100000 and sales 25000 give 3, shown with
      // two decimals.
      dados.Add(new IndicadorInfo
      {
        Id = 22.2,
        Grupo = "5. Gestão de estoque",
        Descricao = "Giro de estoque (ao ano) (%)",
        Valor = Math.Round(RetornaIdAux(2, vlrResultadoX, vlrResultadoY)).ToString("N2"),
        Codigo = ""
      });

      return dados;
    }

    public double RetornaIdAux(int idControl, string idCompareA, string idCompareB)
    {
      double idAux = 0;

      if (idCompareA.Contains("."))
        idCompareA = idCompareA.Replace(".", ",");

      if (idCompareB.Contains("."))
        idCompareB = idCompareB.Replace(".", ",");

      var vlrA = idCompareA.ToDouble();
      var vlrB = idCompareB.ToDouble();

      // idControl 1 gives a percentage and 2 scales by 12. Any other value returns 0. A zero or
      // negative vlrA also returns 0 instead of dividing.
      switch (idControl)
      {
        // Example: vlrA 200 and vlrB 50 give 50 / 200 × 100 = 25.
        case 1:
          // - Taxa de Conversão % --------------------

          if (vlrA > 0)
            idAux = (vlrB / vlrA) * 100;
          else
            idAux = 0;

          break;
        // Example: vlrA (stock) 100000 and vlrB (sales) 25000 give 0.25 × 12 = 3. The factor 12
        // turns a monthly ratio into a yearly one.
        case 2:
          // - Giro de estoque --------------------

          if (vlrA > 0)
            idAux = (vlrB / vlrA) * 12;
          else
            idAux = 0;

          break;

      }

      return idAux;
    }

    /// <summary>
    /// Reads one dealer's CAC configuration lists. The builders insert these strings as written
    /// into IN (...) clauses, so each column must hold a comma-separated list that is valid SQL
    /// there. Only UsuarioResgate is checked for empty, in the two perseguicao builders. Each
    /// builder calls this method on its own, so one report runs this query many times.
    /// </summary>
    public ObterParametrosCacParametro RetornaParametrosCac(int empresa, int revenda)
    {
      var strSql = @"SELECT RSE_QUESTIONARIO RseQuestionario,
                                RSE_FORMAPRE RseFormaPre,
                                RSE_ORIGEMLEAD RseOrigemLead,
                                RSE_ORIGEMOFICINA RseOrigemOficina,
                                RSE_FORMAWEB RseFormaWeb,
                                RSE_FORMATEL RseFormaTel,
                                USUARIO_RESGATE UsuarioResgate
                           from CAC_PARAMETRO
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda";

      return DbContext.Obter<ObterParametrosCacParametro>(strSql, new { empresa, revenda });
    }

    #region -------- Regra Select

    /// <summary>
    /// Code 1.1 is built by SQLLN: questionnaire responses in the range on walk-in contacts with a
    /// presencial providence. In detail mode ComplementaSQLDetalhamento wraps the fragment, and the
    /// "0" fallback covers an empty count.
    /// </summary>
    public string Indicador01A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = SQLLN(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Code 1.2 counts new-vehicle proposals (TIPO_VENDA 'N', SITUACAO 7 or 9) whose final
    /// negotiation was approved in the range and whose contact has a response to an RseQuestionario
    /// questionnaire. The company, dealer and both dates are written into the text, the dates
    /// through DataHoraPSql for the current dialect, so neither path binds parameters.
    /// </summary>
    public string Indicador01B(IndicadorRequest request, bool detalhamento = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSelect = "";
      string strSQL = "";

      //A.14.12 - Indicador 1.2: verificação de positividade do atendimento 'Sendo Compreendido'
      //IVV01	Total de veículos novos vendidos com LN

      if (!detalhamento)
        strSelect = "SELECT COUNT (*)";
      else
        strSelect = "SELECT CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROP.PROPOSTA, VV.VEICULO,\n" +
            "                        (SELECT CL.NOME FROM FAT_CLIENTE CL WHERE CL.CLIENTE = CC.CLIENTE) NOME,\n" +
            "                        (SELECT GU.NOME FROM GER_USUARIO GU WHERE GU.USUARIO = CC.USUARIO_ENCAMINHADO) VENDEDOR";

      //QKP090 - Expressão: Contagem de atendimentos resultantes em veículos novos
      //QKP0152	Expressão - Contagem Levantamento de Necessidades

      strSelect += $@" from VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG, CAC_CONTATO CC, VEI_VEICULO VV, CAC_RESPOSTA RESP
                      where CC.EMPRESA = PROP.EMPRESA
                        and CC.REVENDA = PROP.REVENDA
                        and CC.CONTATO = PROP.CONTATO
                        {SqlDesconsiderarPSIVeiculos()}
                        and PROP.EMPRESA = NEG.EMPRESA
                        AND PROP.REVENDA = NEG.REVENDA
                        AND PROP.PROPOSTA = NEG.PROPOSTA
                        AND PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO
                        AND PROP.TIPO_VENDA = 'N'
                        AND PROP.EMPRESA = VV.EMPRESA
                        AND PROP.VEICULO = VV.VEICULO
                        {resumoGeral.MontaNovoUsadoComPrefixo("VV", request.NovoUsado)}
                        AND CC.EMPRESA = RESP.EMPRESA
                        AND CC.REVENDA = RESP.REVENDA
                        AND CC.CONTATO = RESP.CONTATO
                        AND RESP.QUESTIONARIO in ({pckCAC.RseQuestionario})
                        AND CC.EMPRESA = {request.Empresa}
                        AND CC.REVENDA = {request.Revenda}
                        AND PROP.SITUACAO in ('7', '9')
                        AND NEG.DTA_APR_GERENCIAL between {FENLEMEXUtils.DataHoraPSql(request.DtaContatoIni, bancoDeDados)}
                        AND {FENLEMEXUtils.DataHoraPSql(request.DtaContatoFim, bancoDeDados)}";


      // The CAC_RESPOSTA join is not de-duplicated, so COUNT(*) counts a proposal once for each
      // matching response row.
      if (!detalhamento)
        strSQL = DbContext.Obter<string>(strSelect);
      else
        strSQL = strSelect;

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Code 1.3 covers sold new proposals (situations 2, 5, 7, 9) whose contact has a
    /// CAC_CONTATO_TESTDRIVE row with NOVO_USADO N or U. The count below always runs first, in
    /// detail mode too, and its result decides which text is used.
    /// </summary>
    public string Indicador02A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSelect = "SELECT COUNT(*) ";
      string strSelectDetalhamento = "SELECT CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROP.PROPOSTA, NEG.NEGOCIACAO NEG,\n" +
          "                                 (SELECT CL.NOME FROM FAT_CLIENTE CL WHERE CL.CLIENTE = CC.CLIENTE) NOME,\n" +
          "                                 (SELECT GU.NOME FROM GER_USUARIO GU WHERE GU.USUARIO = CC.USUARIO_ENCAMINHADO) VENDEDOR ";

      //A.14.12 - Indicador 1.3: verificação de positividade do atendimento 'A experiência do Test-Drive/Best-Drive'
      //IVV02	Total de Vendas para Clientes que Realizaram 'Test-Drive'

      string strFrom = $@" from VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG, CAC_CONTATO CC 
                          where CC.EMPRESA = PROP.EMPRESA
                            and CC.REVENDA = PROP.REVENDA
                            and CC.CONTATO = PROP.CONTATO
                            {SqlDesconsiderarPSIVeiculos()}
                            and PROP.EMPRESA = NEG.EMPRESA
                            and PROP.REVENDA = NEG.REVENDA
                            and PROP.PROPOSTA = NEG.PROPOSTA
                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO
                            and PROP.TIPO_VENDA = 'N'
                            {resumoGeral.MontaNovoUsadoComPrefixo("CC", request.NovoUsado)}
                            and CC.CONTATO in (select TD.CONTATO 
                                                 from CAC_CONTATO_TESTDRIVE TD
                                                where TD.EMPRESA = CC.EMPRESA
                                                  and TD.REVENDA = CC.REVENDA
                                                  and TD.CONTATO = CC.CONTATO
                                                  and TD.NOVO_USADO in ('N', 'U'))
                            and CC.EMPRESA = :empresa
                            and CC.REVENDA = :revenda
                            and PROP.SITUACAO in ('2' , '5', '7', '9')
                            and NEG.DTA_APR_GERENCIAL between :dtaIni
                        AND :dtaFim";

      // This call binds the dates as they arrive, time part included. The detail methods bind
      // dates cut to the day.
      string strSelectFrom = strSelect + strFrom;
      //- Caso não exista teste-drive no período, executar SQL alternativo
      string strSQL = DbContext.Obter<string>(strSelectFrom, new
      {
        request.Empresa,
        request.Revenda,
        dtaIni = request.DtaContatoIni,
        dtaFim = request.DtaContatoFim
      });

      // The result is compared with the text "0", and any other value keeps the test-drive query.
      // Example: no drive sales gives "0", so the text switches to sales whose
      // CAC_INTERESSE.TESTE_DRIVE_NU is N or U. That fallback does not include the
      // SqlDesconsiderarPSIVeiculos filter.
      if (strSQL == "0")
      {
        // --------------------------------------------------------
        // Best-Drive ou Test-Drive Não Existe No Período
        // Buscar Conforme Cadastro de Interesse
        // --------------------------------------------------------

        if (!detalhamento)
          strSelectFrom = " select count(*)";
        else
          strSelectFrom = " select CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROP.PROPOSTA, NEG.NEGOCIACAO NEG,\n" +
              "                                     (select CL.NOME from FAT_CLIENTE CL where CL.CLIENTE = CC.CLIENTE) NOME";

        strSelectFrom = strSelectFrom + $@" from VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG, CAC_CONTATO CC
                          where CC.EMPRESA = PROP.EMPRESA
                            and CC.REVENDA = PROP.REVENDA
                            and CC.CONTATO = PROP.CONTATO
                            and PROP.EMPRESA = NEG.EMPRESA
                            and PROP.REVENDA = NEG.REVENDA
                            and PROP.PROPOSTA = NEG.PROPOSTA
                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO
                            and PROP.TIPO_VENDA = 'N' 
                            {resumoGeral.MontaNovoUsadoComPrefixo("CC", request.NovoUsado)}
                            and CC.CONTATO in (select INTE.CONTATO
                                                 from CAC_INTERESSE INTE
                                                where INTE.EMPRESA = CC.EMPRESA
                                                  and INTE.REVENDA = CC.REVENDA
                                                  and INTE.CONTATO = CC.CONTATO
                                                  and INTE.TESTE_DRIVE_NU in ('N', 'U'))
                            and CC.EMPRESA = :empresa
                            and CC.REVENDA = :revenda
                            and PROP.SITUACAO in ('2', '5', '7', '9')
                            and NEG.DTA_APR_GERENCIAL between :dtaIni
                            and :dtaFim";
      }
      else
      {
        // When drive sales exist, the original FROM/WHERE is reused with the summary or the detail
        // select list.
        if (!detalhamento)
          strSelectFrom = strSelect + strFrom;
        else
          strSelectFrom = strSelectDetalhamento + strFrom;
      }

      // In summary mode the chosen text runs again, so a non-zero first count is queried twice.
      if (!detalhamento)
        strSQL = DbContext.Obter<string>(strSelectFrom, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        strSQL = strSelectFrom;

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Code 1.4 calls SQLTD with vendaRealizada false, which adds no sale join, and realizado true,
    /// which keeps NOVO_USADO N or U.
    /// </summary>
    public string Indicador03A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = SQLTD(request, detalhamento, false, true);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 2.1 sums five origin builders. The spontaneous builder runs without pontoFocal; the
    /// phone, web, lead and workshop builders run with pontoFocal true, which adds the seller-role
    /// conditions and the :empresa/:revenda filter. In detail mode the five wrapped fragments are
    /// joined with UNION ALL, so the first must not be preceded by it.
    /// </summary>
    public string Indicador04A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      int iConta = 0;

      string strSQLAux = SQLCPOrigemEspontaneo(request, detalhamento, false, false);

      // In summary mode iConta accumulates the counts while strSQL stays empty until the last
      // step.
      if (!detalhamento)
        iConta = strSQLAux.ToInt();
      else
        strSQL = ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCPOrigemTel(request, detalhamento, false, true);
      if (!detalhamento)
        iConta = iConta + strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCPOrigemWeb(request, detalhamento, false, true);
      if (!detalhamento)
        iConta = iConta + strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCPOrigemLeadVW(request, detalhamento, false, true);
      if (!detalhamento)
        iConta = iConta + strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCPOrigemOficina(request, detalhamento, false, true);
      if (!detalhamento)
      {
        iConta = iConta + strSQLAux.ToInt();
        // strSQL is still "" here, so the result is just the total: 40 + 10 + 5 + 3 + 2 gives
        // "60".
        strSQL = strSQL + iConta.ToString();
      }
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);
      //-------- Gerencial

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 2.2 counts new-vehicle proposals (TIPO_VENDA 'N', SITUACAO 7 or 9) whose final
    /// negotiation was approved in the range. The new/used filter applies to the vehicle through
    /// alias VV. Detail rows take the seller name from FAT_VENDEDOR by PROP.VENDEDOR.
    /// </summary>
    public string Indicador05A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSelect = "";
      string strSQL = "";

      if (!detalhamento)
        strSelect = "select count (*) ";
      else
        strSelect = "select CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROP.PROPOSTA, VV.VEICULO, \n" +
            "                                (select CL.NOME from FAT_CLIENTE CL where CL.CLIENTE = CC.CLIENTE) NOME,\n" +
            "                                (select VE.NOME from FAT_VENDEDOR VE\n" +
            "                                  where VE.EMPRESA = PROP.EMPRESA\n" +
            "                                    and VE.REVENDA = PROP.REVENDA\n" +
            "                                    and VE.VENDEDOR = PROP.VENDEDOR) VENDEDOR ";

      //A.14.12 - Indicador 2.2: Vendas de veículos novos no Mês
      //IFL02	Total de Vendas de Veículos Novos (#)

      strSelect = strSelect + $@" from VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG, CAC_CONTATO CC, VEI_VEICULO VV 
                      where CC.EMPRESA = PROP.EMPRESA
                        and CC.REVENDA = PROP.REVENDA
                        and CC.CONTATO = PROP.CONTATO
                        {SqlDesconsiderarPSIVeiculos()}
                        and PROP.EMPRESA = NEG.EMPRESA
                        and PROP.REVENDA = NEG.REVENDA
                        and PROP.PROPOSTA = NEG.PROPOSTA
                        and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO
                        and PROP.TIPO_VENDA = 'N'
                        and PROP.EMPRESA = VV.EMPRESA
                        and PROP.VEICULO = VV.VEICULO
                        {resumoGeral.MontaNovoUsadoComPrefixo("VV", request.NovoUsado)}
                        and CC.EMPRESA = :empresa
                        and CC.REVENDA = :revenda
                        and PROP.SITUACAO in ('7','9')
                        and NEG.DTA_APR_GERENCIAL between :dtaIni
                        and :dtaFim";

      if (!detalhamento)
        strSQL = DbContext.Obter<string>(strSelect, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        strSQL = strSelect;

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 2.3 is Indicador04A's total plus another SQLCPOrigemEspontaneo count made with the same
    /// arguments as 04A's first call. Example: 04A returns 60, of which 40 are spontaneous, so 2.3
    /// is 60 + 40 = 100. In detail mode one more wrapped spontaneous fragment is appended to 04A's
    /// UNION ALL.
    /// </summary>
    public string Indicador06A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      int iConta = 0;
      int iConta2 = 0;

      if (!detalhamento)
        iConta = Indicador04A(request, detalhamento).ToInt();
      else
        strSQL = Indicador04A(request, detalhamento);

      string strSQLAux = SQLCPOrigemEspontaneo(request, detalhamento, false, false);

      if (!detalhamento)
        iConta2 = strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      if (!detalhamento)
        strSQL = (iConta + iConta2).ToString();
      //'-------- Gerencial
      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    public string Indicador07A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      // Code 2.4 comes from SQLContatosPerseguicao. Its detail rows carry only the contact
      // columns, because that builder adds nothing before FROM.
      string strSQLAux = SQLContatosPerseguicao(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);
      //'-------- Gerencial

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    public string Indicador08A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      // Code 2.5 comes from SQLContatosPerseguicaoVendidos. strSQL is empty before the
      // concatenation, so detail mode returns only the wrapped fragment.
      string strSQLAux = SQLContatosPerseguicaoVendidos(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = strSQL + ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 2.6 is visits without sale, 2.3 minus 2.2: 100 − 35 gives "65". Both indicators run
    /// again here, repeating the queries made for rows 2.2 and 2.3, and a negative difference is
    /// returned as it is. In detail mode nothing is subtracted and the 2.3 text is returned
    /// unchanged.
    /// </summary>
    public string Indicador09A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";

      // --------------------------------------------------------
      // Total de Atendimentos Menos Total de Vendas
      // --------------------------------------------------------

      if (!detalhamento)
        strSQL = (Indicador06A(request, detalhamento).ToInt() - Indicador05A(request, detalhamento).ToInt()).ToString();
      else
        strSQL = Indicador06A(request, detalhamento);
      //'-------- Gerencial

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 3.1 counts first presencial visits of contacts first reached another way. Each of the
    /// three UNION ALL branches requires PROV to be the earliest RseFormaPre providence. It also
    /// requires the earliest providence whose form is not FormaAteVeiculo to be the earliest valid
    /// one of the branch's form. Branch 1 uses RseFormaTel on non-lead, non-workshop origins.
    /// </summary>
    public string Indicador10A(IndicadorRequest request, bool detalhamento = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSelect = "";
      string strSQL = "";

      //A.14.12 - Indicador 3.1: Contatos presenciais de cliente prospectado no mês
      //ICR01	          -> Total de Atendimentos Presenciais de Clientes Prospectados no Mês

      if (!detalhamento)
        strSelect = "select count(*)";
      else
        strSelect = "select CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROV.PROVIDENCIA PROV, PROV.DES_PROVIDENCIA DESCRICAO,\n" +
            "                        (select CL.NOME from FAT_CLIENTE CL where CL.CLIENTE = CC.CLIENTE) NOME,\n" +
            "                        (select GU.NOME from GER_USUARIO GU where GU.USUARIO = CC.USUARIO_ENCAMINHADO) VENDEDOR";

      //QKP100 - Expressão:  Contagem de atendimento em 1a visita, presencial de clientes prospectados
      strSelect = strSelect + $@" from CAC_CONTATO CC, CAC_PROVIDENCIA PROV
                      where CC.EMPRESA = PROV.EMPRESA
                        and CC.REVENDA = PROV.REVENDA
                        and CC.CONTATO = PROV.CONTATO
                        {SqlDesconsiderarPSIVeiculos()}
                        and CC.EMPRESA = :empresa
                        and CC.REVENDA = :revenda
                        and PROV.DTA_PROVIDENCIA between :dtaIni
                        and :dtaFim
                        and CC.ORIGEM = 'V'
                        and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                        and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})
                        {resumoGeral.MontaNovoUsadoComPrefixo("CC", request.NovoUsado)}
                        and PROV.PROVIDENCIA = 
                            (select min(PP.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP
                              where PP.EMPRESA = CC.EMPRESA
                                and PP.REVENDA = CC.REVENDA
                                and PP.CONTATO = CC.CONTATO
                                and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                        and (select min(PP9.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP9
                              where PP9.EMPRESA = CC.EMPRESA
                                and PP9.REVENDA = CC.REVENDA
                                and PP9.CONTATO = CC.CONTATO
                                and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                         = (select min(PP.PROVIDENCIA)
                              from CAC_PROVIDENCIA PP
                             where PP.EMPRESA = CC.EMPRESA
                               and PP.REVENDA = CC.REVENDA
                               and PP.CONTATO = CC.CONTATO
                               and PP.TENTATIVA_VALIDA = 'S'
                               and PP.FORMA_CONTATO in ({pckCAC.RseFormaTel}))
                         union all ";

      //QKP101 - Expressão: Contagem de atendimento em 1a visita, via WEB de clientes prospectados
      if (!detalhamento)
        strSelect = strSelect + " select count(*)";
      else
        strSelect = strSelect + " select CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROV.PROVIDENCIA PROV, PROV.DES_PROVIDENCIA DESCRICAO,\n" +
            "                            (select CL.NOME from FAT_CLIENTE CL where CL.CLIENTE = CC.CLIENTE) NOME,\n" +
            "                            (select GU.NOME from GER_USUARIO GU where GU.USUARIO = CC.USUARIO_ENCAMINHADO) VENDEDOR ";

      // Branch 2 is the same as branch 1, except the first valid contact must be in RseFormaWeb.
      // The text before it already ends with "union all ", so this branch must begin with its own
      // select.
      strSelect = strSelect + $@" from CAC_CONTATO CC, CAC_PROVIDENCIA PROV
                      where CC.EMPRESA = PROV.EMPRESA
                        and CC.REVENDA = PROV.REVENDA
                        and CC.CONTATO = PROV.CONTATO
                        {SqlDesconsiderarPSIVeiculos()}
                        and CC.EMPRESA = :empresa
                        and CC.REVENDA = :revenda
                        and PROV.DTA_PROVIDENCIA between :dtaIni
                        and :dtaFim
                        and CC.ORIGEM = 'V'
                        and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                        and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})
                        {resumoGeral.MontaNovoUsadoComPrefixo("CC", request.NovoUsado)}
                        and PROV.PROVIDENCIA =
                            (select min(PP.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP
                              where PP.EMPRESA = CC.EMPRESA
                                and PP.REVENDA = CC.REVENDA
                                and PP.CONTATO = CC.CONTATO
                                and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                        and (select min(PP9.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP9
                              where PP9.EMPRESA = CC.EMPRESA
                                and PP9.REVENDA = CC.REVENDA
                                and PP9.CONTATO = CC.CONTATO
                                and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                          = (select min(PP.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP
                              where PP.EMPRESA = CC.EMPRESA
                                and PP.REVENDA = CC.REVENDA
                                and PP.CONTATO = CC.CONTATO
                                and PP.TENTATIVA_VALIDA = 'S'
                                and PP.FORMA_CONTATO in ({pckCAC.RseFormaWeb}))
                        union all ";

      //INC-000906: Na verificação de 1º contato via Web ou ligação telefônica, porém-desconsiderando a respectiva campanha.
      //QKP102 - Expressão:  Contagem de atendimento em 1a visita, telefônico de clientes prospectados
      if (!detalhamento)
        strSelect = strSelect + " select count(*) ";
      else
        strSelect = strSelect + " select CC.EMPRESA, CC.REVENDA, CC.CONTATO, PROV.PROVIDENCIA PROV, PROV.DES_PROVIDENCIA DESCRICAO,\n" +
            "                                 (select CL.NOME from FAT_CLIENTE CL where CL.CLIENTE = CC.CLIENTE) NOME,\n" +
            "                                 (select GU.NOME from GER_USUARIO GU where GU.USUARIO = CC.USUARIO_ENCAMINHADO) VENDEDOR ";

      // Branch 3 requires a lead origin, which the first two exclude, and accepts a first valid
      // contact by web or phone. It has no trailing UNION ALL, so it must remain the last branch.
      strSelect = strSelect + $@" from CAC_CONTATO CC, CAC_PROVIDENCIA PROV
                      where CC.EMPRESA = PROV.EMPRESA
                        and CC.REVENDA = PROV.REVENDA
                        and CC.CONTATO = PROV.CONTATO
                        {SqlDesconsiderarPSIVeiculos()}
                        and CC.EMPRESA = :empresa
                        and CC.REVENDA = :revenda
                        and PROV.DTA_PROVIDENCIA between :dtaIni
                        and :dtaFim
                        and CC.ORIGEM = 'V'
                        and CC.ORIGEM_TRAFEGO in ({pckCAC.RseOrigemLead})
                        {resumoGeral.MontaNovoUsadoComPrefixo("CC", request.NovoUsado)}
                        and PROV.PROVIDENCIA = 
                            (select min(PP.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP
                              where PP.EMPRESA = CC.EMPRESA
                                and PP.REVENDA = CC.REVENDA
                                and PP.CONTATO = CC.CONTATO
                                and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                        and (select min(PP9.PROVIDENCIA)
                              from CAC_PROVIDENCIA PP9
                             where PP9.EMPRESA = CC.EMPRESA
                               and PP9.REVENDA = CC.REVENDA
                               and PP9.CONTATO = CC.CONTATO
                               and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                         = (select min(PP.PROVIDENCIA)
                              from CAC_PROVIDENCIA PP
                             where PP.EMPRESA = CC.EMPRESA
                               and PP.REVENDA = CC.REVENDA
                               and PP.CONTATO = CC.CONTATO
                               and PP.TENTATIVA_VALIDA = 'S'
                               and PP.FORMA_CONTATO in ({pckCAC.RseFormaWeb}, {pckCAC.RseFormaTel}))";


      // Adds together the counts returned by the three union branches.
      if (!detalhamento)
      {
        int iConta = 0;
        // Example: branch counts 4, 2 and 1 give iConta 7. A branch that matches nothing still
        // returns a 0 row, so there are always three values.
        foreach (string p in DbContext.ObterLista<string>(strSelect, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni,
          dtaFim = request.DtaContatoFim
        }))
          iConta += p.ToInt();

        strSQL = iConta.ToString();
      }
      else
        strSQL = strSelect;
      //'-------- Gerencial

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Code 3.2 sums five non-presencial builders. Each takes the contact's earliest providence
    /// whose form is not FormaAteVeiculo (valid attempts only, except the lead builder) and checks
    /// its form, date and ATIVO_PASSIVO. Call order matters only for the detail text: the first
    /// fragment has no leading " union all ".
    /// </summary>
    public string Indicador11A(IndicadorRequest request, bool detalhamento = false)
    {
      int iConta = 0;
      string strSQL = "";
      string strSQLAux = SQLCNPiVWeb(request, detalhamento);

      if (!detalhamento)
        iConta = strSQLAux.ToInt();
      else
        strSQL = ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCNPiCWeb(request, detalhamento);
      if (!detalhamento)
        iConta += strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCNPiVTel(request, detalhamento);
      if (!detalhamento)
        iConta += strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCNPiCTel(request, detalhamento);
      if (!detalhamento)
        iConta += strSQLAux.ToInt();
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      strSQLAux = SQLCNPiCLeadVW(request, detalhamento);
      if (!detalhamento)
      {
        iConta += strSQLAux.ToInt();
        // In summary mode strSQL is still empty, so it is replaced by the total.
        strSQL = iConta.ToString();
      }
      else
        strSQL = strSQL + " union all " + ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Code 4.1 comes from SQLVendasAcessorioOriginal and uses the same two-mode wrapper as the
    /// other single-builder indicators.
    /// </summary>
    public string Indicador15A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = SQLVendasAcessorioOriginal(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 4.2 comes from SQLNegociacao: first formations on walk-in contacts with a presencial
    /// providence.
    /// </summary>
    public string Indicador16A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = SQLNegociacao(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 4.3 comes from SQLFinanciamento.
    /// </summary>
    public string Indicador17A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = SQLFinanciamento(request, detalhamento);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// tipoRetorno is the selected list of insurance return types. Each selected value is placed
    /// as a number inside IN (...).
    /// </summary>
    public string Indicador18A(IndicadorRequest request, bool detalhamento = false, string tipoRetorno = "")
    {
      string strSQL = "";
      string strSQLAux = SQLVendasSeguro(request, detalhamento, tipoRetorno);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 4.5 works like 4.4 but uses the Despachante list. Both lists pass through
    /// ListaTipoRetorno.
    /// </summary>
    public string Indicador19A(IndicadorRequest request, bool detalhamento = false, string tipoRetorno = "")
    {
      string strSQL = "";
      string strSQLAux = SQLVendasDespachante(request, detalhamento, tipoRetorno);

      if (!detalhamento) strSQL = strSQLAux;
      else strSQL = ComplementaSQLDetalhamento(strSQLAux);

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      return strSQL;
    }

    /// <summary>
    /// Code 5.1 is stock value at average cost. When today falls in DtaContatoFim's month and year
    /// it sums live PEC_ITEM_REVENDA values. Otherwise it reads the PEC_ESTOQUEINICIAL snapshot
    /// stamped with the month after DtaContatoFim and joins the demand history of DtaContatoFim's
    /// own month. Only rows with positive QTD_CONTABIL and VAL_ESTOQUE count.
    /// </summary>
    public string Indicador20A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = "";

      // Today's year and month are compared with those of the end date to choose live or snapshot
      // data. DecodeDate splits a date into year, month and day.
      DateTimeExtensions.DecodeDate(DateTime.Now.Date, out var AnoDtaIni, out var MesDtaIni, out var DiaIni);
      DateTimeExtensions.DecodeDate(request.DtaContatoFim, out var AnoDtaFinal, out var MesDtaFinal, out var DiaFinal);


      DateTime dtaUltimoDia = request.DtaContatoFim.Date.UltimoDia();
      // The snapshot month comes from the day after UltimoDia() of the end date. When that is the
      // month's last day, a December end date also moves the year forward.
      DateTimeExtensions.DecodeDate(dtaUltimoDia.AddDays(1), out var AnoPar, out var MesPar, out var DiaPar);


      //--------------------------------------------------------------
      //Total do Estoque ( Valor do Custo Médio )
      //--------------------------------------------------------------

      if (!detalhamento)
        strSQLAux = "select sum(PIR.VAL_ESTOQUE) ";
      else
        strSQLAux = "select PIR.EMPRESA Empresa, PIR.REVENDA Revenda, PIE.ITEM_ESTOQUE_PUB Codigo,\n" +
            "                                  PIE.DES_ITEM_ESTOQUE Descricao, PIR.VAL_ESTOQUE Valor ";

      // Example: run this month with an end date in this month and live stock is read. Use an end
      // date from last month and the text reads this month's snapshot (anoU/mesU) and last month's
      // demand (anoF/mesF).
      if (AnoDtaIni == AnoDtaFinal && MesDtaIni == MesDtaFinal)
        strSQLAux = strSQLAux + " from PEC_ITEM_REVENDA PIR\n" +
            "                             inner join PEC_ITEM_ESTOQUE PIE\n" +
            "                                on (PIE.EMPRESA = PIR.EMPRESA and\n" +
            "                                    PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) ";
      else
        strSQLAux = strSQLAux + " from PEC_ESTOQUEINICIAL PIR\n" +
            "                             inner join PEC_ITEM_ESTOQUE PIE\n" +
            "                                on (PIE.EMPRESA = PIR.EMPRESA and\n" +
            "                                    PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)\n" +
            "                             inner join PEC_DEMANDA_HISTORICA PDH\n" +
            "                                on (PDH.EMPRESA = PIR.EMPRESA and\n" +
            "                                    PDH.REVENDA = PIR.REVENDA and\n" +
            "                                    PDH.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and\n" +
            "                                    PDH.ANO = :anoF and\n" +
            "                                    PDH.MES = :mesF)";

      strSQLAux += $@" where PIR.EMPRESA = :empresa
                            and PIR.REVENDA = :revenda
                            and PIR.QTD_CONTABIL > 0
                            and PIR.VAL_ESTOQUE > 0 ";

      // This filter uses the same condition as the FROM choice. Changing one without the other
      // would either put PIR.ANO/MES on PEC_ITEM_REVENDA or leave the snapshot table unfiltered by
      // month.
      if (AnoDtaIni != AnoDtaFinal || MesDtaIni != MesDtaFinal)
        strSQLAux = strSQLAux + " and PIR.ANO = :anoU\n" +
            "                              and PIR.MES = :mesU";

      // Detail rows are ordered by the item's CODIGO_INVERTIDO.
      if (detalhamento)
        strSQLAux = strSQLAux + " order by PIE.CODIGO_INVERTIDO ";

      if (!detalhamento)
      {
        // SUM over no rows gives NULL, and a null or empty result becomes "0" below.
        strSQL = DbContext.Obter<string>(strSQLAux, new
        {
          anoF = AnoDtaFinal,
          mesF = MesDtaFinal,
          request.Empresa,
          request.Revenda,
          anoU = AnoPar,
          mesU = MesPar
        });

        if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      }
      else
        strSQL = strSQLAux;

      return strSQL;
    }

    public string Indicador21A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = "";

      //--------------------------------------------------------------
      //Total das Vendas no Mês ( Valor do Custo Médio )
      //--------------------------------------------------------------

      if (!detalhamento)
        strSQLAux = " select sum( case FTT.TIPO\n" +
            "                                      when 'E' then FMI.VAL_CUSTO_MEDIO * -1 \n" +
            "                                      when 'S' then FMI.VAL_CUSTO_MEDIO end ) VAL_CUSTO_MEDIO ";
      else
        strSQLAux = "  select FMI.EMPRESA Empresa,\n" +
            "                            FMI.REVENDA Revenda,\n" +
            "                            FMI.NUMERO_NOTA_FISCAL Nota,\n" +
            "                            FMI.SERIE_NOTA_FISCAL Serie,\n" +
            "                            FMI.TIPO_TRANSACAO Transacao,\n" +
            "                            PIE.ITEM_ESTOQUE_PUB Codigo,\n" +
            "                            PIE.DES_ITEM_ESTOQUE Descricao,\n" +
            "                            case FTT.TIPO\n" +
            "                                      when 'E' then FMI.VAL_CUSTO_MEDIO * -1 \n" +
            "                                      when 'S' then FMI.VAL_CUSTO_MEDIO end CUSTO";
      strSQLAux += $@" from FAT_MOVIMENTO_CAPA FMC,
                            FAT_MOVIMENTO_ITEM FMI,
                            PEC_ITEM_ESTOQUE PIE,
                            FAT_TIPO_TRANSACAO FTT
                      where FMC.EMPRESA = FMI.EMPRESA
                        and FMC.REVENDA = FMI.REVENDA
                        and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                        and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                        and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                        and FMC.CONTADOR = FMI.CONTADOR
                        and FMI.EMPRESA = PIE.EMPRESA
                        and FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                        and FMC.EMPRESA = :empresa
                        and FMC.REVENDA = :revenda
                        and FMC.DTA_ENTRADA_SAIDA between :dtaIni
                        and :dtaFim
                        and FMC.STATUS = 'F' 
                        and FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                        and ((FTT.TIPO = 'S'
                        and FTT.SUBTIPO_TRANSACAO in ('N', 'I'))
                         or (FTT.TIPO = 'E'
                        and FTT.SUBTIPO_TRANSACAO = 'D'))";

      if (!detalhamento)
      {
        // Unlike most count paths in this file, both dates are cut to the day before binding.
        strSQL = DbContext.Obter<string>(strSQLAux, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni.Date,
          dtaFim = request.DtaContatoFim.Date
        });
        if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      }
      else
        strSQL = strSQLAux;

      return strSQL;
    }

    /// <summary>
    /// Code 5.3 is the value of stock items unsold for 360 days or more. It starts from the
    /// PEC_ESTOQUEINICIAL snapshot of the month after DtaContatoIni. Each item's last finished sale
    /// (TIPO 'S', subtype 'N') before that snapshot month sets its age, and items substituted in
    /// the demand-history month are dropped. Summary mode sums the grouped values in an outer
    /// select.
    /// </summary>
    public string Indicador22A(IndicadorRequest request, bool detalhamento = false)
    {
      string strSQL = "";
      string strSQLAux = "";
      // Example: a DtaContatoIni in March gives ano = that year and mes = 4.
      DateTime dtaNovoMes = request.DtaContatoIni.Date.AddMonths(1);
      //--------------------------------------------------------------
      //Total do Estoque - Valor do Custo Médio
      //--------------------------------------------------------------
      //Busca itens que possuem saldo inicial;
      //Pesquisa um movimento com data menor que a data da pesquisa;
      //O item não é substituto na data do movimento.

      if (!detalhamento)
        strSQLAux = " select SUM(EST.VALOR) FROM\n" +
            "                        (select SUM(PEI.VAL_ESTOQUE) VALOR ";
      else
        strSQLAux = "SELECT PEI.EMPRESA Empresa,\n" +
            "                               PEI.REVENDA Revenda,\n" +
            "                               PIE.ITEM_ESTOQUE_PUB Codigo,\n" +
            "                               PIE.DES_ITEM_ESTOQUE Descricao,\n" +
            "                               SUM(PEI.VAL_ESTOQUE) Valor ";

      strSQLAux += $@" FROM PEC_ESTOQUEINICIAL PEI
                       LEFT OUTER JOIN(
                            (SELECT MAX(FMC.DTA_ENTRADA_SAIDA) VALOR,
                                       FMC.EMPRESA,
                                       FMC.REVENDA,
                                       FMI.ITEM_ESTOQUE
                                  FROM FAT_MOVIMENTO_CAPA FMC,
                                       FAT_MOVIMENTO_ITEM FMI,
                                       FAT_TIPO_TRANSACAO FTT,
                                       PEC_ESTOQUEINICIAL PEI1
                                 WHERE FMC.EMPRESA = FMI.EMPRESA
                                   and FMC.REVENDA = FMI.REVENDA
                                   and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                   and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                   and FMC.CONTADOR = FMI.CONTADOR
                                   and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                   and FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                   and FMC.STATUS = 'F'
                                   and FTT.SUBTIPO_TRANSACAO = 'N'
                                   and FTT.TIPO = 'S'
                                   and PEI1.EMPRESA = :empresa
                                   and PEI1.REVENDA = :revenda
                                   and FMI.ITEM_ESTOQUE = PEI1.ITEM_ESTOQUE
                                   and FMI.EMPRESA = PEI1.EMPRESA
                                   and FMI.REVENDA = PEI1.REVENDA
                                   and (PEI1.ANO >= :ano
                                   and PEI1.MES >= :mes)";

      // Year and month extraction depends on the dialect: TO_CHAR/TO_NUMBER for Oracle, YEAR/MONTH
      // otherwise. A sale counts as earlier when its year is lower, or its year is the same and
      // its month is lower.
      if (bancoDeDados == "ORACLE")
        strSQLAux = strSQLAux + " and ((TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY')) < PEI1.ANO)\n" +
            "                            or (TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'YYYY')) = PEI1.ANO\n" +
            "                           and TO_NUMBER(TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM')) < PEI1.MES)) ";
      else
        strSQLAux = strSQLAux + " and ((YEAR(FMC.DTA_ENTRADA_SAIDA) < PEI1.ANO)\n" +
            "                            or ((YEAR(FMC.DTA_ENTRADA_SAIDA)) = PEI1.ANO\n" +
            "                           and (MONTH(FMC.DTA_ENTRADA_SAIDA)) < PEI1.MES)) ";

      // T1 is left-joined, so an item never sold keeps a NULL last-sale date and passes the HAVING
      // test through its IS NULL branch.
      strSQLAux = strSQLAux + " GROUP BY FMC.EMPRESA,\n" +
          "                                FMC.REVENDA,\n" +
          "                                FMI.ITEM_ESTOQUE)) T1\n" +
          "                             ON (T1.EMPRESA = PEI.EMPRESA\n" +
          "                            AND T1.REVENDA = PEI.REVENDA\n" +
          "                            AND T1.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE),\n" +
          "                                PEC_ITEM_ESTOQUE PIE,\n" +
          "                                PEC_ITEM_REVENDA PIR,\n" +
          "                                PEC_DEMANDA_HISTORICA PDH\n" +
          "                        WHERE (PEI.ANO = :ano\n" +
          "                          and PEI.MES = :mes)\n" +
          "                          and (PDH.ANO = :dtaIni\n" +
          "                          and PDH.MES = :dtaFim)\n" +
          "                          and PEI.EMPRESA = :empresa\n" +
          "                          and PEI.REVENDA = :revenda\n" +
          "                          and PIE.EMPRESA = PEI.EMPRESA\n" +
          "                          and PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE   \n" +
          "                          and PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE\n" +
          "                          and PIR.EMPRESA = PEI.EMPRESA\n" +
          "                          and PIR.REVENDA = PEI.REVENDA\n" +
          "                          and PDH.EMPRESA = PIR.EMPRESA\n" +
          "                          and PDH.REVENDA = PIR.REVENDA\n" +
          "                          and PDH.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE\n" +
          "                          and not exists\n" +
          "                            (select BS.ITEM_ESTOQUE\n" +
          "                               from PEC_ITEM_SUBSTITUIDO BS\n" +
          "                              where BS.EMPRESA = PEI.EMPRESA\n" +
          "                                and BS.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE\n" +
          "                                and BS.SITUACAO = 'S'";

      // Substitution is checked for PDH's year and month, with the same dialect split as above.
      if (bancoDeDados == "ORACLE")
        strSQLAux = strSQLAux + " and TO_NUMBER(TO_CHAR(BS.DTA_ALTERACAO, 'YYYY')) = PDH.ANO\n" +
            "                           and TO_NUMBER(TO_CHAR(BS.DTA_ALTERACAO, 'MM')) = PDH.MES ";
      else
        strSQLAux = strSQLAux + " and YEAR(BS.DTA_ALTERACAO) = PDH.ANO\n" +
            "                           and MONTH(BS.DTA_ALTERACAO) = PDH.MES ";

      strSQLAux = strSQLAux + " )\n" +
          "                     GROUP BY ";

      // In detail mode the grouping adds item keys, so each row is one item. In summary mode it
      // groups only by PIR.DTA_SAIDA, and the outer SUM adds the groups.
      if (detalhamento)
        strSQLAux = strSQLAux + " PEI.EMPRESA,\n" +
            "                           PEI.REVENDA,\n" +
            "                           PIE.ITEM_ESTOQUE_PUB,\n" +
            "                           PIE.DES_ITEM_ESTOQUE, ";

      // DataPSql writes DtaContatoIni as a date literal for the current dialect. Its difference
      // from the latest sale date is compared with 360.
      strSQLAux = strSQLAux + $@" PIR.DTA_SAIDA
                       HAVING (({FENLEMEXUtils.DataPSql(request.DtaContatoIni, bancoDeDados)} - MAX(T1.VALOR) >= 360)
                           OR MAX(T1.VALOR) IS NULL) ";

      // The summary path closes the derived table EST, which the opening " select SUM(EST.VALOR)
      // FROM (" expects.
      if (!detalhamento)
        strSQLAux += " ) EST ";
      else
        strSQLAux += " ORDER BY PIE.ITEM_ESTOQUE_PUB";

      if (!detalhamento)
      {
        // The bound values are :ano/:mes for the snapshot month, :dtaIni for the start year and
        // :dtaFim for the end month, the last two compared with PDH.ANO and PDH.MES.
        strSQL = DbContext.Obter<string>(strSQLAux, new
        {
          request.Empresa,
          request.Revenda,
          ano = dtaNovoMes.Year,
          mes = dtaNovoMes.Month,
          dtaIni = request.DtaContatoIni.Date.Year,
          dtaFim = request.DtaContatoFim.Month,
          request.DtaContatoIni.Date
        });

        if (string.IsNullOrEmpty(strSQL)) strSQL = "0";
      }
      else
        strSQL = strSQL + strSQLAux;

      if (string.IsNullOrEmpty(strSQL)) strSQL = "0";

      return strSQL;
    }

    /// <summary>
    /// Builds the drive count or the drive fragment. TEST.SEQUENCIA must be the lowest sequence for
    /// its contact and VERIFICADOR, so repeated drives under one verifier count once.
    /// vendaRealizada adds the sold-proposal join with approval in the range. realizado chooses
    /// NOVO_USADO N/U or '*'. The summary binding cuts both dates to the day.
    /// </summary>
    public string SQLTD(IndicadorRequest request, bool detalhamento, bool vendaRealizada = false, bool realizado = true)
    {
      string strSQL = "";

      // The detail prefix starts with a comma because ComplementaSQLDetalhamento puts its own
      // columns first. Oracle joins text with ||; the other dialect uses + after casting the
      // number to varchar.
      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , TEST.SEQUENCIA PROVIDENCIA, 'TD: ' || TEST.SEQUENCIA DES_PROVIDENCIA ";
      else
        strSQL = " , TEST.SEQUENCIA PROVIDENCIA, 'TD: ' + cast(TEST.SEQUENCIA as varchar(1000)) DES_PROVIDENCIA ";


      // FROM uses comma joins, and every later table is also appended with a leading comma.
      strSQL = strSQL + " from CAC_CONTATO_TESTDRIVE TEST, CAC_CONTATO CC ";

      if (vendaRealizada)
        strSQL = strSQL + " ,VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL += " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda ";

      // The new/used filter is added only for a non-empty list, so with all three flags off there
      // is no filter.
      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + "  and CC.EMPRESA = TEST.EMPRESA\n" +
          "                            and CC.REVENDA = TEST.REVENDA\n" +
          "                            and CC.CONTATO = TEST.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos() + "\n" +
          "                            and TEST.SEQUENCIA = (select min(TEST2.SEQUENCIA)\n" +
          "                                                    from CAC_CONTATO_TESTDRIVE TEST2\n" +
          "                                                   where TEST2.EMPRESA = CC.EMPRESA\n" +
          "                                                     and TEST2.REVENDA = CC.REVENDA\n" +
          "                                                     and TEST2.CONTATO = CC.CONTATO\n" +
          "                                                     and TEST2.VERIFICADOR = TEST.VERIFICADOR) ";

      if (realizado)
        strSQL = strSQL + " and TEST.NOVO_USADO in ('N', 'U')";
      else
        strSQL = strSQL + " and TEST.NOVO_USADO in ('*')";

      strSQL = strSQL + " and TEST.DTA_HORA between :dtaIni\n" +
          "                          and :dtaFim\n" +
          "                          and CC.ORIGEM = 'V' ";

      if (vendaRealizada)
        //- Vendas Efetuadas
        strSQL = strSQL + " and CC.EMPRESA = PROP.EMPRESA\n" +
            "                              and CC.REVENDA = PROP.REVENDA\n" +
            "                              and CC.CONTATO = PROP.CONTATO\n" +
            "                              and PROP.EMPRESA = NEG.EMPRESA\n" +
            "                              and PROP.REVENDA = NEG.REVENDA\n" +
            "                              and PROP.PROPOSTA = NEG.PROPOSTA\n" +
            "                              and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO\n" +
            "                              and PROP.SITUACAO in ('7', '9')\n" +
            "                              and NEG.DTA_APR_GERENCIAL between :dtaIni\n" +
            "                              and :dtaFim";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni.Date, dtaFim = request.DtaContatoFim.Date });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts sold proposals (SITUACAO 7 or 9, final negotiation approved in the range) that have a
    /// VEI_RETORNO row with one of the given return types on that negotiation. The type list goes
    /// into the text through ListaTipoRetorno rather than as a bind value. The detail label is the
    /// text 'VENDASSEGURO'.
    /// </summary>
    public string SQLVendasDespachante(IndicadorRequest request, bool detalhamento, string TipoRetornoDespachante = "")
    {
      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*) ";
      else
        strSQL = " , 1 PROVIDENCIA, 'VENDASSEGURO' DES_PROVIDENCIA ";

      strSQL += " from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL += @" where CC.EMPRESA = :empresa
                            and CC.REVENDA = :revenda";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      // NEGOCIACAO_FINAL = NEG.NEGOCIACAO limits the join to each proposal's final negotiation.
      strSQL = strSQL + @"   and CC.EMPRESA = PROP.EMPRESA
                            and CC.REVENDA = PROP.REVENDA
                            and CC.CONTATO = PROP.CONTATO
                            " + SqlDesconsiderarPSIVeiculos() + @"
                            and PROP.EMPRESA = NEG.EMPRESA
                            and PROP.REVENDA = NEG.REVENDA
                            and PROP.PROPOSTA = NEG.PROPOSTA
                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO 
                            and PROP.SITUACAO in ('7', '9')
                            and NEG.DTA_APR_GERENCIAL between :dtaIni
                            and :dtaFim
                            and exists (select RET.PROPOSTA
                                          from VEI_RETORNO RET
                                         where RET.EMPRESA = NEG.EMPRESA
                                           and RET.REVENDA = NEG.REVENDA
                                           and RET.PROPOSTA = NEG.PROPOSTA
                                           and RET.NEGOCIACAO = NEG.NEGOCIACAO
                                           and RET.TIPO_RETORNO in (" + ListaTipoRetorno(TipoRetornoDespachante) + "))";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni,
          dtaFim = request.DtaContatoFim,
          tipoRetornoDespachante = TipoRetornoDespachante
        });
      else
        return strSQL;
    }

    /// <summary>
    /// Same query as SQLVendasDespachante; only the return-type list differs. The detail label is
    /// 'VENDASSEGURO' here too.
    /// </summary>
    public string SQLVendasSeguro(IndicadorRequest request, bool detalhamento, string tipoRetorno = "")
    {
      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*) ";
      else
        strSQL = " , 1 PROVIDENCIA , 'VENDASSEGURO' DES_PROVIDENCIA ";

      strSQL += " from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL += " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + "   and CC.EMPRESA = PROP.EMPRESA\n" +
          "                            and CC.REVENDA = PROP.REVENDA\n" +
          "                            and CC.CONTATO = PROP.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos() + "\n" +
          "                            and PROP.EMPRESA = NEG.EMPRESA\n" +
          "                            and PROP.REVENDA = NEG.REVENDA\n" +
          "                            and PROP.PROPOSTA = NEG.PROPOSTA\n" +
          "                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO\n" +
          "                            and PROP.SITUACAO in ('7', '9')\n" +
          "                            and NEG.DTA_APR_GERENCIAL between :dtaIni\n" +
          "                            and :dtaFim\n" +
          "                            and exists (select RET.PROPOSTA\n" +
          "                                          from VEI_RETORNO RET\n" +
          "                                         where RET.EMPRESA = NEG.EMPRESA\n" +
          "                                           and RET.REVENDA = NEG.REVENDA\n" +
          "                                           and RET.PROPOSTA = NEG.PROPOSTA\n" +
          "                                           and RET.NEGOCIACAO = NEG.NEGOCIACAO\n" +
          "                                           and RET.TIPO_RETORNO in (" + ListaTipoRetorno(tipoRetorno) + "))";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim, tipoRetornoSeguro = tipoRetorno });
      else
        return strSQL;
    }

    /// <summary>
    /// Turns a comma list into numbers before it goes into IN (...). Each piece passes through
    /// ToInt, so only numeric text reaches the SQL. null is treated as "". Example: "3,7" gives
    /// "3,7".
    /// </summary>
    private static string ListaTipoRetorno(string tipos)
    {
      return string.Join(",", (tipos ?? "").Split(',').Select(t => t.ToInt()));
    }

    /// <summary>
    /// Counts negotiations of proposals in situations 2, 5, 7 or 9, approved in the range, whose
    /// finance company's BANCO_EXTERNO is not 'S' (coalesce makes null 'N'). The contact must be
    /// walk-in with a presencial providence. There is no PROP.NEGOCIACAO_FINAL condition, so each
    /// qualifying negotiation of a proposal counts.
    /// </summary>
    public string SQLFinanciamento(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , NEG.NEGOCIACAO PROVIDENCIA, 'FINANCIAMENTO NEG. ' || NEG.NEGOCIACAO DES_PROVIDENCIA";
      else
        strSQL = " , NEG.NEGOCIACAO PROVIDENCIA, 'FINANCIAMENTO NEG. ' + cast(NEG.NEGOCIACAO as varchar(1000)) DES_PROVIDENCIA";

      strSQL += $@" from CAC_CONTATO CC,
                               VEI_PROPOSTA PROP,
                               VEI_NEGOCIACAO NEG,
                               FAT_FINANCEIRA FIN ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + $@"   and CC.EMPRESA = PROP.EMPRESA 
                            and CC.REVENDA = PROP.REVENDA
                            and CC.CONTATO = PROP.CONTATO
                            {SqlDesconsiderarPSIVeiculos()}
                            and PROP.EMPRESA = NEG.EMPRESA
                            and PROP.REVENDA = NEG.REVENDA
                            and PROP.PROPOSTA = NEG.PROPOSTA
                            and PROP.SITUACAO in ('2', '5', '7', '9')
                            and FIN.CLIENTE = NEG.FINANCEIRA
                            and coalesce(FIN.BANCO_EXTERNO, 'N') <> 'S'
                            and NEG.DTA_APR_GERENCIAL between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and CC.CONTATO in (select PROV.CONTATO
                                                 from CAC_PROVIDENCIA PROV
                                                where CC.EMPRESA = PROV.EMPRESA
                                                  and CC.REVENDA = PROV.REVENDA
                                                  and CC.CONTATO = PROV.CONTATO
                                                  and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts the first VEI_FORMACAO per contact and VERIFICADOR dated in the range, on walk-in
    /// contacts with at least one presencial providence. The min(SEQUENCIA) subquery keeps later
    /// formations under the same verifier from counting again.
    /// </summary>
    public string SQLNegociacao(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      // ------------------------------------------------
      // Dias sem compromisso com formação de pedido
      // ------------------------------------------------

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , VFM.SEQUENCIA PROVIDENCIA, 'FORMAÇÃO N.' || VFM.SEQUENCIA DES_PROVIDENCIA ";
      else
        strSQL = " , VFM.SEQUENCIA PROVIDENCIA, 'FORMAÇÃO N.' + cast(VFM.SEQUENCIA as varchar(1000)) DES_PROVIDENCIA ";

      strSQL += " from CAC_CONTATO CC, VEI_FORMACAO VFM ";

      if (detalhamento)
        strSQL += " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@"   and CC.EMPRESA = VFM.EMPRESA
                            and CC.REVENDA = VFM.REVENDA
                            and CC.CONTATO = VFM.CONTATO
                            {SqlDesconsiderarPSIVeiculos()}
                            and VFM.DTA_FORMACAO between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and VFM.SEQUENCIA = (select min(F1.SEQUENCIA)
                                                   from VEI_FORMACAO F1
                                                  where F1.EMPRESA = CC.EMPRESA
                                                    and F1.REVENDA = CC.REVENDA
                                                    and F1.CONTATO = CC.CONTATO
                                                    and F1.VERIFICADOR = VFM.VERIFICADOR)
                            and CC.CONTATO in (select PROV.CONTATO
                                                 from CAC_PROVIDENCIA PROV
                                                where CC.EMPRESA = PROV.EMPRESA
                                                  and CC.REVENDA = PROV.REVENDA
                                                  and CC.CONTATO = PROV.CONTATO
                                                  and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts sold proposals (SITUACAO 7 or 9, final negotiation approved in the range) that have
    /// an accessory whose stock item belongs to a group with IDENTIFICACAO_GRUPO 'A' and
    /// GRUPO_DA_MONTADORA 'S'. The accessory link goes through VEI_ACESSORIO to PEC_ITEM_ESTOQUE
    /// and then PEC_GRUPO by brand and group.
    /// </summary>
    public string SQLVendasAcessorioOriginal(IndicadorRequest request, bool detalhamento)
    {
      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*)";
      else
        strSQL = " , 1 PROVIDENCIA, 'VENDASSEGURO' DES_PROVIDENCIA ";

      strSQL += " from CAC_CONTATO CC, VEI_PROPOSTA PROP, VEI_NEGOCIACAO NEG";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL += " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + "   and CC.EMPRESA = PROP.EMPRESA\n" +
          "                            and CC.REVENDA = PROP.REVENDA\n" +
          "                            and CC.CONTATO = PROP.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos() + "\n" +
          "                            and PROP.EMPRESA = NEG.EMPRESA\n" +
          "                            and PROP.REVENDA = NEG.REVENDA\n" +
          "                            and PROP.PROPOSTA = NEG.PROPOSTA\n" +
          "                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO\n" +
          "                            and PROP.SITUACAO in ('7', '9')\n" +
          "                            and NEG.DTA_APR_GERENCIAL between :dtaIni\n" +
          "                            and :dtaFim\n" +
          "                            and exists (select VAN.PROPOSTA\n" +
          "                                          from VEI_ACESSORIO_NEGOCIACAO VAN,\n" +
          "                                               VEI_ACESSORIO VA,\n" +
          "                                               PEC_ITEM_ESTOQUE PIE,\n" +
          "                                               PEC_GRUPO GRU \n" +
          "                            where VAN.EMPRESA = PROP.EMPRESA\n" +
          "                              and VAN.REVENDA = PROP.REVENDA\n" +
          "                              and VAN.PROPOSTA = PROP.PROPOSTA\n" +
          "                              and VAN.EMPRESA = VA.EMPRESA\n" +
          "                              and VAN.ACESSORIO = VA.ACESSORIO\n" +
          "                              and VA.EMPRESA = PIE.EMPRESA\n" +
          "                              and VA.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE\n" +
          "                              and PIE.MARCA = GRU.MARCA\n" +
          "                              and PIE.GRUPO = GRU.GRUPO\n" +
          "                              and GRU.IDENTIFICACAO_GRUPO = 'A'\n" +
          "                              and GRU.GRUPO_DA_MONTADORA = 'S' )";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts lead-origin walk-in contacts where PROV is the earliest providence whose form is not
    /// FormaAteVeiculo, and that providence is web or phone and dated in the range. Unlike the
    /// other SQLCNPi builders, this earliest-providence subquery does not require TENTATIVA_VALIDA
    /// = 'S'.
    /// </summary>
    public string SQLCNPiCLeadVW(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      // --------------------------------------------------------
      // QKP109 expression
      // --------------------------------------------------------

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , PROV.PROVIDENCIA, 'CNPICLEADVW - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
      else
        strSQL = " , PROV.PROVIDENCIA, 'CNPICLEADVW - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";


      strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      strSQL = strSQL + $@" and CC.EMPRESA = PROV.EMPRESA
                          and CC.REVENDA = PROV.REVENDA
                          and CC.CONTATO = PROV.CONTATO
                          {SqlDesconsiderarPSIVeiculos()}
                          and PROV.FORMA_CONTATO in ({pckCAC.RseFormaWeb}, {pckCAC.RseFormaTel})
                          and PROV.PROVIDENCIA =
                              (select min(PP9.PROVIDENCIA)
                                 from CAC_PROVIDENCIA PP9
                                where PP9.EMPRESA = CC.EMPRESA
                                  and PP9.REVENDA = CC.REVENDA
                                  and PP9.CONTATO = CC.CONTATO
                                  and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + " and PROV.DTA_PROVIDENCIA between :dtaIni\n" +
          "                          and :dtaFim\n" +
          "                          and CC.ORIGEM = 'V'\n" +
          "                          and CC.ORIGEM_TRAFEGO in (" + pckCAC.RseOrigemLead + ")";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts walk-in contacts with ATIVO_PASSIVO 'P' whose earliest valid providence not of the
    /// FormaAteVeiculo form is a valid RseFormaTel contact dated in the range. Lead and workshop
    /// origins are excluded.
    /// </summary>
    public string SQLCNPiCTel(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      // --------------------------------------------------------
      // QKP101 expression
      // --------------------------------------------------------

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , PROV.PROVIDENCIA, 'CNPICTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
      else
        strSQL = " , PROV.PROVIDENCIA, 'CNPICTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";


      strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

      if (detalhamento)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda ";

      strSQL += $@" and CC.EMPRESA = PROV.EMPRESA
                          and CC.REVENDA = PROV.REVENDA
                          and CC.CONTATO = PROV.CONTATO
                          {SqlDesconsiderarPSIVeiculos()}
                          and PROV.PROVIDENCIA = 
                              (select min(PP9.PROVIDENCIA)
                                    from CAC_PROVIDENCIA PP9
                                   where PP9.EMPRESA = CC.EMPRESA
                                     and PP9.REVENDA = CC.REVENDA
                                     and PP9.CONTATO = CC.CONTATO
                                     and PP9.TENTATIVA_VALIDA = 'S'
                                     and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@" and PROV.DTA_PROVIDENCIA between :dtaIni
                          and :dtaFim
                          and CC.ORIGEM = 'V'
                          and CC.ATIVO_PASSIVO = 'P'
                          and PROV.FORMA_CONTATO in ({pckCAC.RseFormaTel})
                          and PROV.TENTATIVA_VALIDA = 'S'
                          and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Same as SQLCNPiCTel but for ATIVO_PASSIVO 'A'.
    /// </summary>
    public string SQLCNPiVTel(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      // --------------------------------------------------------
      // QKP103 expression
      // --------------------------------------------------------

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , PROV.PROVIDENCIA, 'CNPIVTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA";
      else
        strSQL = " , PROV.PROVIDENCIA, 'CNPIVTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA";


      strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      strSQL += $@" and CC.EMPRESA = PROV.EMPRESA
                          and CC.REVENDA = PROV.REVENDA
                          and CC.CONTATO = PROV.CONTATO
                          {SqlDesconsiderarPSIVeiculos()}
                          and PROV.PROVIDENCIA = 
                              (select min(PP9.PROVIDENCIA)
                                 from CAC_PROVIDENCIA PP9
                                where PP9.EMPRESA = CC.EMPRESA
                                  and PP9.REVENDA = CC.REVENDA
                                  and PP9.CONTATO = CC.CONTATO
                                  and PP9.TENTATIVA_VALIDA = 'S'
                                  and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@" and PROV.DTA_PROVIDENCIA between :dtaIni
                          and :dtaFim
                          and CC.ORIGEM = 'V'
                          and CC.ATIVO_PASSIVO = 'A'
                          and PROV.FORMA_CONTATO in ({pckCAC.RseFormaTel})
                          and PROV.TENTATIVA_VALIDA = 'S'
                          and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts walk-in contacts with ATIVO_PASSIVO 'P' whose earliest valid providence not of the
    /// FormaAteVeiculo form is a valid RseFormaWeb contact dated in the range. Lead and workshop
    /// origins are excluded.
    /// </summary>
    public string SQLCNPiCWeb(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      // --------------------------------------------------------
      // QKP102 expression
      // --------------------------------------------------------

      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*)";
      else if (DbContext.IsOracle())
        strSQL = ", PROV.PROVIDENCIA, 'CNPICWEB - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
      else
        strSQL = ", PROV.PROVIDENCIA, 'CNPICWEB - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

      strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda ";

      strSQL += $@" and CC.EMPRESA = PROV.EMPRESA 
                          and CC.REVENDA = PROV.REVENDA
                          and CC.CONTATO = PROV.CONTATO
                          {SqlDesconsiderarPSIVeiculos()}
                          and PROV.PROVIDENCIA =
                              (select min(PP9.PROVIDENCIA)
                                 from CAC_PROVIDENCIA PP9
                                where PP9.EMPRESA = CC.EMPRESA
                                  and PP9.REVENDA = CC.REVENDA
                                  and PP9.CONTATO = CC.CONTATO
                                  and PP9.TENTATIVA_VALIDA = 'S'
                                  and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@" and PROV.DTA_PROVIDENCIA between :dtaIni
                          and :dtaFim
                          and CC.ORIGEM = 'V'
                          and CC.ATIVO_PASSIVO = 'P'
                          and PROV.FORMA_CONTATO in ({pckCAC.RseFormaWeb})
                          and PROV.TENTATIVA_VALIDA = 'S'
                          and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Same as SQLCNPiCWeb but for ATIVO_PASSIVO 'A'.
    /// </summary>
    public string SQLCNPiVWeb(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      // --------------------------------------------------------
      // QKP104 expression
      // --------------------------------------------------------

      string strSQL = "";

      if (!detalhamento)
        strSQL = "select count(*) ";
      else if (DbContext.IsOracle())
        strSQL = " , PROV.PROVIDENCIA, 'CNPIVWEB -' || CC.DES_CONTATO DES_PROVIDENCIA ";
      else
        strSQL = " , PROV.PROVIDENCIA, 'CNPIVWEB -' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";


      strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      strSQL += $@" and CC.EMPRESA = PROV.EMPRESA
                          and CC.REVENDA = PROV.REVENDA
                          and CC.CONTATO = PROV.CONTATO
                          {SqlDesconsiderarPSIVeiculos()}
                          and PROV.PROVIDENCIA = 
                              (select min(PP9.PROVIDENCIA)
                                 from CAC_PROVIDENCIA PP9
                                where PP9.EMPRESA = CC.EMPRESA
                                  and PP9.REVENDA = CC.REVENDA
                                  and PP9.CONTATO = CC.CONTATO
                                  and PP9.TENTATIVA_VALIDA = 'S'
                                  and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@" and PROV.DTA_PROVIDENCIA between :dtaIni
                          and :dtaFim
                          and CC.ORIGEM = 'V'
                          and CC.ATIVO_PASSIVO = 'A'
                          and PROV.FORMA_CONTATO in ({pckCAC.RseFormaWeb})
                          and PROV.TENTATIVA_VALIDA = 'S'
                          and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni,
          dtaFim = request.DtaContatoFim
        });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts distinct sold contacts (SITUACAO 7 or 9, final negotiation approved in the range)
    /// with a providence after their earliest valid one not of the FormaAteVeiculo form. The
    /// subquery opened after "PROV.PROVIDENCIA &gt;" is closed only by the final "))". The user,
    /// date, dealer, origin, new/used and RESGATE conditions appended below are therefore evaluated
    /// inside that subquery.
    /// </summary>
    public string SQLContatosPerseguicaoVendidos(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      // --------------------------------
      // Keep buying expression
      // --------------------------------

      string strSQL = "";

      // Detail mode has no prefix, so the fragment starts at FROM.
      if (!detalhamento)
        strSQL = "select count(distinct CC.CONTATO) ";

      strSQL = strSQL + " from CAC_CONTATO CC,\n" +
          "                              CAC_PROVIDENCIA PROV,\n" +
          "                              VEI_PROPOSTA PROP,\n" +
          "                              VEI_NEGOCIACAO NEG ";

      if (detalhamento)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      strSQL += $@" where CC.EMPRESA = PROV.EMPRESA 
                            and CC.REVENDA = PROV.REVENDA
                            and CC.CONTATO = PROV.CONTATO
                            and CC.EMPRESA = PROP.EMPRESA
                            and CC.REVENDA = PROP.REVENDA
                            and CC.CONTATO = PROP.CONTATO
                            {SqlDesconsiderarPSIVeiculos()}
                            and PROP.EMPRESA = NEG.EMPRESA
                            and PROP.REVENDA = NEG.REVENDA
                            and PROP.PROPOSTA = NEG.PROPOSTA       
                            and PROP.NEGOCIACAO_FINAL = NEG.NEGOCIACAO
                            and PROV.PROVIDENCIA >
                            (select min(PP9.PROVIDENCIA)
                               from CAC_PROVIDENCIA PP9
                              where PP9.EMPRESA = CC.EMPRESA
                                and PP9.REVENDA = CC.REVENDA
                                and PP9.CONTATO = CC.CONTATO
                                and PP9.TENTATIVA_VALIDA = 'S'
                                and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo})
                                and exists (select PP9.CONTATO
                                              from CAC_PROVIDENCIA PP9
                                             where PP9.EMPRESA = CC.EMPRESA
                                               and PP9.REVENDA = CC.REVENDA
                                               and PP9.CONTATO = CC.CONTATO
                                               and PP9.TENTATIVA_VALIDA = 'S'
                                               and PP9.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      // An empty UsuarioResgate becomes IN (''), which keeps the SQL valid. Any other value is
      // inserted as written, so it must already be valid SQL list text.
      if (string.IsNullOrEmpty(pckCAC.UsuarioResgate))
        strSQL = strSQL + " AND PROV.USUARIO in ('')";
      else
        strSQL = strSQL + " AND PROV.USUARIO in (" + pckCAC.UsuarioResgate + ")";

      strSQL = strSQL + " and PROV.DTA_PROVIDENCIA between :dtaIni\n" +
          "                          and :dtaFim\n" +
          "                          and CC.EMPRESA = :empresa\n" +
          "                          and CC.REVENDA = :revenda";

      strSQL = strSQL + " and CC.ORIGEM = 'V'\n" +
          "                          and PROP.SITUACAO in ('7', '9')\n" +
          "                          and NEG.DTA_APR_GERENCIAL between :dtaIni\n" +
          "                          and :dtaFim";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      // The first ")" closes the FORMA_CONTATO list and the second closes the min subquery.
      strSQL = strSQL + " and CC.RESGATE in ('E')\n" +
          "                          and CC.FORMA_CONTATO in (" + pckCAC.RseFormaPre + "))";

      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts walk-in contacts that have a valid presencial providence and, through a nested
    /// EXISTS, a valid providence by a UsuarioResgate user dated in the range with CC.RESGATE S or
    /// E. The closing "))" ends both EXISTS blocks, so the user, date, RESGATE and new/used
    /// conditions belong to the inner one.
    /// </summary>
    public string SQLContatosPerseguicao(IndicadorRequest request, bool detalhamento)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      // Detail mode has no prefix, so ComplementaSQLDetalhamento's columns are followed directly
      // by FROM.
      if (!detalhamento)
        strSQL = "select count(*)";

      strSQL = strSQL + " from CAC_CONTATO CC";

      if (detalhamento)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";

      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      strSQL += $@" and CC.ORIGEM = 'V'
                          {SqlDesconsiderarPSIVeiculos()}
                          and EXISTS (select PP9.CONTATO
                                        from CAC_PROVIDENCIA PP9
                                       where PP9.EMPRESA = CC.EMPRESA
                                         and PP9.REVENDA = CC.REVENDA
                                         and PP9.CONTATO = CC.CONTATO
                                         and PP9.TENTATIVA_VALIDA = 'S'
                                         and PP9.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                                         and exists (select PROV.CONTATO 
                                                       from CAC_PROVIDENCIA PROV, CAC_PARAMETRO CP
                                                      where PROV.EMPRESA = CC.EMPRESA
                                                        and PROV.REVENDA = CC.REVENDA
                                                        and PROV.CONTATO = CC.CONTATO
                                                        and CC.EMPRESA = CP.EMPRESA
                                                        and CC.REVENDA = CP.REVENDA ";

      // As in SQLContatosPerseguicaoVendidos, an empty rescue list becomes IN ('') so the clause
      // still parses.
      if (string.IsNullOrEmpty(pckCAC.UsuarioResgate))
        strSQL = strSQL + " and PROV.USUARIO in ('')";
      else
        strSQL = strSQL + " and PROV.USUARIO in (" + pckCAC.UsuarioResgate + ")";

      strSQL = strSQL + " and PROV.TENTATIVA_VALIDA = 'S'\n" +
          "                          and PROV.DTA_PROVIDENCIA between :dtaIni\n" +
          "                          and :dtaFim\n" +
          "                          and CC.RESGATE in ('S', 'E')";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + "))";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni,
          dtaFim = request.DtaContatoFim
        });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts workshop-origin first visits: PROV must be the contact's earliest presencial
    /// providence, dated in the range, with an origin in RseOrigemOficina. CC always joins FVE on
    /// USUARIO_ENCAMINHADO_ORIGINAL. diario replaces the select with a formatted providence date
    /// plus traffic-origin and person columns. pontoFocal limits sellers to FUNCAO 'V' in a
    /// department with IDENTIFICACAO 'V'.
    /// </summary>
    public string SQLCPOrigemOficina(IndicadorRequest request, bool detalhamento, bool diario = false, bool pontoFocal = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!diario)
      {
        if (!detalhamento)
          strSQL = "select count(*)";
        else if (DbContext.IsOracle())
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
        else
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

        strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";
      }

      if (diario)
      {
        if (bancoDeDados == "ORACLE")
          strSQL = "select TO_CHAR(PROV.DTA_PROVIDENCIA, 'DD/MM/YYYY) DATA_PROVIDENCIA ";
        else
          strSQL = "select convert(varchar, PROV.DTA_PROVIDENCIA, 103) DATA_PROVIDENCIA";
      }

      // Only detail without pontoFocal gets FVE alone. Every other case, summary mode included,
      // adds FVE and DEP, which the WHERE below needs because it always refers to FVE.
      if (detalhamento && !pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";
      else
        strSQL = strSQL + ", FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP";

      if (diario)
        strSQL = strSQL + " ,COT.ORIGEM_TRAFEGO\n" +
           "                              ,COT.DES_ORIGEM_TRAFEGO\n" +
           "                              ,FPF.DTA_NASCIMENTO\n" +
           "                              ,FPF.SEXO\n" +
           "                          from CAC_CONTATO CC\n" +
           "                         inner join CAC_ORIGEM_TRAFEGO COT ON (COT.EMPRESA = CC.EMPRESA\n" +
           "                                                           and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)\n" +
           "                          left join FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CC.CLIENTE),\n" +
           "                                    FAT_VENDEDOR FVE\n" +
           "                         inner join GER_DEPARTAMENTO DEP ON (FVE.EMPRESA = DEP.EMPRESA\n" +
           "                                                         and FVE.REVENDA = DEP.REVENDA\n" +
           "                                                         and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO)\n" +
           "                              ,CAC_PROVIDENCIA PROV ";

      // In detail mode ComplementaSQLDetalhamento also joins FVE on CC.USUARIO_ENCAMINHADO, so
      // only contacts whose current and original USUARIO_ENCAMINHADO are the same seller appear
      // there.
      strSQL += $@" where CC.EMPRESA = FVE.EMPRESA
                            and CC.REVENDA = FVE.REVENDA
                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO
                            and CC.EMPRESA = PROV.EMPRESA
                            and CC.REVENDA = PROV.REVENDA
                            and CC.CONTATO = PROV.CONTATO
                            {SqlDesconsiderarPSIVeiculos()}
                            and PROV.PROVIDENCIA =
                                (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL = strSQL + "    and PROV.DTA_PROVIDENCIA between :dtaIni\n" +
          "                            and :dtaFim\n" +
          "                            and CC.ORIGEM = 'V'\n" +
          "                            and CC.ORIGEM_TRAFEGO in (" + pckCAC.RseOrigemOficina + ")";

      // The :empresa/:revenda filter appears only in this block, and CC is tied to it through FVE.
      if (pontoFocal)
        strSQL += " and FVE.EMPRESA = DEP.EMPRESA\n" +
        "                              and FVE.REVENDA = DEP.REVENDA\n" +
        "                              and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO\n" +
        "                              and DEP.IDENTIFICACAO = 'V'\n" +
        "                              and FVE.FUNCAO = 'V'\n" +
        "                              and FVE.EMPRESA = :empresa\n" +
        "                              and FVE.REVENDA = :revenda";


      if (!detalhamento)
        return DbContext.Obter<string>(strSQL, new { dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim, request.Empresa, request.Revenda });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts lead-origin first visits: PROV must be the earliest presencial providence, dated in
    /// the range. The earliest providence not of the FormaAteVeiculo form must also equal the
    /// earliest valid web or phone one. FVE joining and pontoFocal work as in SQLCPOrigemOficina.
    /// </summary>
    public string SQLCPOrigemLeadVW(IndicadorRequest request, bool detalhamento, bool diario = false, bool pontoFocal = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!diario)
      {
        if (!detalhamento)
          strSQL = "select count(*)";
        else if (DbContext.IsOracle())
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
        else
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

        strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";
      }

      if (diario)
      {
        if (bancoDeDados == "ORACLE")
          strSQL = "select TO_CHAR(PROV.DTA_PROVIDENCIA, 'DD/MM/YYYY) DATA_PROVIDENCIA ";
        else
          strSQL = "select convert(varchar, PROV.DTA_PROVIDENCIA, 103) DATA_PROVIDENCIA";
      }

      if (detalhamento && !pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";
      else
        strSQL = strSQL + ", FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP";

      if (diario)
        strSQL = strSQL + " ,COT.ORIGEM_TRAFEGO\n" +
          "                              ,COT.DES_ORIGEM_TRAFEGO\n" +
          "                              ,FPF.DTA_NASCIMENTO\n" +
          "                              ,FPF.SEXO\n" +
          "                          from CAC_CONTATO CC\n" +
          "                         inner join CAC_ORIGEM_TRAFEGO COT ON (COT.EMPRESA = CC.EMPRESA\n" +
          "                                                           and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)\n" +
          "                          left join FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CC.CLIENTE),\n" +
          "                                    FAT_VENDEDOR FVE\n" +
          "                         inner join GER_DEPARTAMENTO DEP ON (FVE.EMPRESA = DEP.EMPRESA\n" +
          "                                                         and FVE.REVENDA = DEP.REVENDA\n" +
          "                                                         and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO)\n" +
          "                              ,CAC_PROVIDENCIA PROV ";

      strSQL = strSQL + " where CC.EMPRESA = FVE.EMPRESA\n" +
          "                            and CC.REVENDA = FVE.REVENDA\n" +
          "                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO\n" +
          "                            and CC.EMPRESA = PROV.EMPRESA\n" +
          "                            and CC.REVENDA = PROV.REVENDA\n" +
          "                            and CC.CONTATO = PROV.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos();

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@"   and PROV.DTA_PROVIDENCIA between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and CC.ORIGEM_TRAFEGO in ({pckCAC.RseOrigemLead})
                            and PROV.PROVIDENCIA =
                                (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                            and (select min(PP9.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP9
                                  where PP9.EMPRESA = CC.EMPRESA
                                    and PP9.REVENDA = CC.REVENDA
                                    and PP9.CONTATO = CC.CONTATO
                                    and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                              = (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.TENTATIVA_VALIDA = 'S'
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaWeb}, {pckCAC.RseFormaTel}))";

      if (pontoFocal)
        strSQL += " and FVE.EMPRESA = DEP.EMPRESA\n" +
          "                              and FVE.REVENDA = DEP.REVENDA\n" +
          "                              and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO\n" +
          "                              and DEP.IDENTIFICACAO = 'V'\n" +
          "                              and FVE.FUNCAO = 'V'\n" +
          "                              and FVE.EMPRESA = :empresa\n" +
          "                              and FVE.REVENDA = :revenda";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new { dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim, request.Empresa, request.Revenda });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts non-lead, non-workshop first visits: PROV is the earliest presencial providence. The
    /// earliest providence not of the FormaAteVeiculo form must also equal the earliest valid
    /// presencial one. FVE joining and pontoFocal work as in SQLCPOrigemOficina.
    /// </summary>
    public string SQLCPOrigemWeb(IndicadorRequest request, bool detalhamento, bool diario = false, bool pontoFocal = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!diario)
      {
        if (!detalhamento)
          strSQL = "select count(*)";
        else if (DbContext.IsOracle())
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
        else
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

        strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV ";
      }

      if (diario)
      {
        if (bancoDeDados == "ORACLE")
          strSQL = "select TO_CHAR(PROV.DTA_PROVIDENCIA, 'DD/MM/YYYY) DATA_PROVIDENCIA ";
        else
          strSQL = "select convert(varchar, PROV.DTA_PROVIDENCIA, 103) DATA_PROVIDENCIA";
      }

      if (detalhamento && !pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";
      else
        strSQL = strSQL + ", FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP";


      if (diario)
        strSQL = strSQL + " ,COT.ORIGEM_TRAFEGO\n" +
          "                              ,COT.DES_ORIGEM_TRAFEGO\n" +
          "                              ,FPF.DTA_NASCIMENTO\n" +
          "                              ,FPF.SEXO\n" +
          "                          from CAC_CONTATO CC\n" +
          "                         inner join CAC_ORIGEM_TRAFEGO COT ON (COT.EMPRESA = CC.EMPRESA\n" +
          "                                                           and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)\n" +
          "                          left join FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CC.CLIENTE),\n" +
          "                                    FAT_VENDEDOR FVE\n" +
          "                         inner join GER_DEPARTAMENTO DEP ON (FVE.EMPRESA = DEP.EMPRESA\n" +
          "                                                         and FVE.REVENDA = DEP.REVENDA\n" +
          "                                                         and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO)\n" +
          "                              ,CAC_PROVIDENCIA PROV ";

      strSQL = strSQL + " where CC.EMPRESA = FVE.EMPRESA\n" +
          "                            and CC.REVENDA = FVE.REVENDA\n" +
          "                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO\n" +
          "                            and CC.EMPRESA = PROV.EMPRESA\n" +
          "                            and CC.REVENDA = PROV.REVENDA\n" +
          "                            and CC.CONTATO = PROV.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos();

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@"   and PROV.DTA_PROVIDENCIA between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                            and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})
                            and PROV.PROVIDENCIA = 
                                (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                            and (select min(PP9.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP9
                                  where PP9.EMPRESA = CC.EMPRESA
                                    and PP9.REVENDA = CC.REVENDA
                                    and PP9.CONTATO = CC.CONTATO
                                    and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                              = (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.TENTATIVA_VALIDA = 'S'
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (pontoFocal)
        strSQL += " and FVE.EMPRESA = DEP.EMPRESA\n" +
        "                              and FVE.REVENDA = DEP.REVENDA\n" +
        "                              and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO\n" +
        "                              and DEP.IDENTIFICACAO = 'V'\n" +
        "                              and FVE.FUNCAO = 'V'\n" +
        "                              and FVE.EMPRESA = :empresa\n" +
        "                              and FVE.REVENDA = :revenda";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new { dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim, request.Empresa, request.Revenda });
      else
        return strSQL;
    }

    /// <summary>
    /// Builds the same kind of first-visit query as SQLCPOrigemWeb, over the same forms and
    /// origins. FVE and DEP are added by two separate checks: detail without pontoFocal adds FVE,
    /// and pontoFocal adds both. Indicador04A calls it with pontoFocal true.
    /// </summary>
    public string SQLCPOrigemTel(IndicadorRequest request, bool detalhamento, bool diario = false, bool pontoFocal = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!diario)
      {
        if (!detalhamento)
          strSQL = "select count(*) ";
        else if (DbContext.IsOracle())
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
        else
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

        strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";
      }

      if (diario)
      {
        if (bancoDeDados == "ORACLE")
          strSQL = "SELECT TO_CHAR(PROV.DTA_PROVIDENCIA, 'DD/MM/YYY') DATA_PROVIDENCIA ";
        else
          strSQL = "select convert(varchar, PROV.DTA_PROVIDENCIA, 103) DATA_PROVIDENCIA ";
      }

      if (detalhamento && !pontoFocal)
        strSQL = strSQL + " , FAT_VENDEDOR FVE ";

      if (pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP";

      if (diario)
        strSQL = strSQL + " ,COT.ORIGEM_TRAFEGO\n" +
          "                              ,COT.DES_ORIGEM_TRAFEGO\n" +
          "                              ,FPF.DTA_NASCIMENTO \n" +
          "                              ,FPF.SEXO \n" +
          "                          from CAC_CONTATO CC\n" +
          "                         inner join CAC_ORIGEM_TRAFEGO COT ON (COT.EMPRESA = CC.EMPRESA\n" +
          "                                                           and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)\n" +
          "                         left join FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CC.CLIENTE),\n" +
          "                              FAT_VENDEDOR FVE\n" +
          "                         inner join GER_DEPARTAMENTO DEP ON (FVE.EMPRESA = DEP.EMPRESA\n" +
          "                                                         and FVE.REVENDA = DEP.REVENDA\n" +
          "                                                         and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO ), CAC_PROVIDENCIA PROV ";

      strSQL = strSQL + " where CC.EMPRESA = FVE.EMPRESA\n" +
          "                            and CC.REVENDA = FVE.REVENDA\n" +
          "                            and CC.USUARIO_ENCAMINHADO_ORIGINAL = FVE.USUARIO\n" +
          "                            and CC.EMPRESA = PROV.EMPRESA\n" +
          "                            and CC.REVENDA = PROV.REVENDA\n" +
          "                            and CC.CONTATO = PROV.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos();

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@"   and PROV.DTA_PROVIDENCIA between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                            and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})
                            and PROV.PROVIDENCIA = 
                                (select min(PP.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP
                                  where PP.EMPRESA = CC.EMPRESA
                                    and PP.REVENDA = CC.REVENDA
                                    and PP.CONTATO = CC.CONTATO
                                    and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))
                            and (select min(PP9.PROVIDENCIA)
                                   from CAC_PROVIDENCIA PP9
                                  where PP9.EMPRESA = CC.EMPRESA
                                    and PP9.REVENDA = CC.REVENDA
                                    and PP9.CONTATO = CC.CONTATO
                                    and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                            =  (select min(PP.PROVIDENCIA)
                                  from CAC_PROVIDENCIA PP
                                 where PP.EMPRESA = CC.EMPRESA
                                   and PP.REVENDA = CC.REVENDA
                                   and PP.CONTATO = CC.CONTATO
                                   and PP.TENTATIVA_VALIDA = 'S'
                                   and PP.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (pontoFocal)
        strSQL += " and FVE.EMPRESA = DEP.EMPRESA\n" +
          "                              and FVE.REVENDA = DEP.REVENDA\n" +
          "                              and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO\n" +
          "                              and DEP.IDENTIFICACAO = 'V'\n" +
          "                              and FVE.FUNCAO = 'V'\n" +
          "                              and FVE.EMPRESA = :empresa\n" +
          "                              and FVE.REVENDA = :revenda";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new { dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim, request.Empresa, request.Revenda });
      else
        return strSQL;
    }

    /// <summary>
    /// Counts spontaneous visits: presencial providences dated in the range, on non-lead,
    /// non-workshop origins, that pass MontaCondicaoSQLOrigemEspontaneo. Here :empresa/:revenda
    /// filter CC directly. pontoFocal adds only the seller-role conditions.
    /// </summary>
    public string SQLCPOrigemEspontaneo(IndicadorRequest request, bool detalhamento, bool diario = false, bool pontoFocal = false)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      string strSQL = "";

      if (!diario)
      {
        if (!detalhamento)
          strSQL = "select count (*) ";
        else if (DbContext.IsOracle())
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' || CC.DES_CONTATO DES_PROVIDENCIA ";
        else
          strSQL = ", PROV.PROVIDENCIA, 'CPORIGEMTEL - ' + cast(CC.DES_CONTATO as varchar(1000)) DES_PROVIDENCIA ";

        strSQL += " from CAC_CONTATO CC, CAC_PROVIDENCIA PROV";
      }

      if (diario)
      {
        if (bancoDeDados == "ORACLE")
          strSQL = "select TO_CHAR(PROV.DTA_PROVIDENCIA , 'DD/MM/YYYY') DATA_PROVIDENCIA ";
        else
          strSQL = "select convert(varchar, PROV.DTA_PROVIDENCIA, 103) DATA_PROVIDENCIA ";
      }

      if (detalhamento && !pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";

      if (pontoFocal)
        strSQL = strSQL + ", FAT_VENDEDOR FVE, GER_DEPARTAMENTO DEP";

      if (diario)
        strSQL = strSQL + ", COT.ORIGEM_TRAFEGO \n" +
          "                             , COT.DES_ORIGEM_TRAFEGO \n" +
          "                             , FPF.DTA_NASCIMENTO\n" +
          "                             , FPF.SEXO \n" +
          "                             from CAC_CONTATO CC\n" +
          "                            inner join CAC_ORIGEM_TRAFEGO COT ON (COT.EMPRESA = CC.EMPRESA\n" +
          "                                                              and COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)\n" +
          "                            left join FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CC.CLIENTE),\n" +
          "                                      FAT_VENDEDOR FVE\n" +
          "                            inner join GER_DEPARTAMENTO DEP ON (FVE.EMPRESA = DEP.EMPRESA\n" +
          "                                                            and FVE.REVENDA = DEP.REVENDA\n" +
          "                                                            and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO), CAC_PROVIDENCIA PROV ";


      strSQL = strSQL + " where CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda";

      if (pontoFocal)
        strSQL += " and FVE.EMPRESA = DEP.EMPRESA\n" +
          "                              and FVE.REVENDA = DEP.REVENDA\n" +
          "                              and FVE.DEPARTAMENTO = DEP.DEPARTAMENTO\n" +
          "                              and DEP.IDENTIFICACAO = 'V'\n" +
          "                              and FVE.FUNCAO = 'V'";

      // The appended condition refers to :dtaIni/:dtaFim, which both the summary binding and the
      // detail callers supply.
      strSQL = strSQL + " and CC.EMPRESA = PROV.EMPRESA\n" +
          "                            and CC.REVENDA = PROV.REVENDA\n" +
          "                            and CC.CONTATO = PROV.CONTATO\n" +
          "                            " + SqlDesconsiderarPSIVeiculos() + "\n" +
          "                            and " + MontaCondicaoSQLOrigemEspontaneo(request);

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@"   and PROV.DTA_PROVIDENCIA between :dtaIni
                            and :dtaFim
                            and CC.ORIGEM = 'V'
                            and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                            and CC.ORIGEM_TRAFEGO not in ({pckCAC.RseOrigemLead}, {pckCAC.RseOrigemOficina})";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new { request.Empresa, request.Revenda, dtaIni = request.DtaContatoIni, dtaFim = request.DtaContatoFim });
      else
        return strSQL;
    }

    /// <summary>
    /// Returns an OR of three ways a providence counts as a spontaneous visit. First, it is the
    /// contact's earliest providence not of the FormaAteVeiculo form. Second, its date equals the
    /// earliest presencial date among the same client's walk-in contacts in the 30 days before it
    /// that began presencially. Third, it is the latest presencial providence in the range, more
    /// than 30 days after the previous one, on a contact that began presencially.
    /// </summary>
    public string MontaCondicaoSQLOrigemEspontaneo(IndicadorRequest request)
    {
      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      // The text uses aliases CC and PROV and the names :dtaIni/:dtaFim, so the surrounding query
      // must define and bind them. Example for the third case: previous providence on day 0 and
      // this one on day 45 give 45 > 0 + 30, so it counts as a new visit.
      return $@" (PROV.PROVIDENCIA =
                             (select min(PP9.PROVIDENCIA)
                                from CAC_PROVIDENCIA PP9 
                               where PP9.EMPRESA = CC.EMPRESA
                                 and PP9.REVENDA = CC.REVENDA
                                 and PP9.CONTATO = CC.CONTATO
                                 and PP9.FORMA_CONTATO not in ({request.FormaAteVeiculo}))
                             or PROV.DTA_PROVIDENCIA = 
                             (select min(PP1.DTA_PROVIDENCIA)
                                from CAC_PROVIDENCIA PP1, CAC_CONTATO CC1
                               where CC.EMPRESA = CC1.EMPRESA
                                 and CC.REVENDA = CC1.REVENDA
                                 and CC.CLIENTE = CC1.CLIENTE
                                 and CC1.EMPRESA = PP1.EMPRESA
                                 and CC1.REVENDA = PP1.REVENDA
                                 and CC1.CONTATO = PP1.CONTATO
                                 and CC1.ORIGEM = 'V'
                                 and PP1.DTA_PROVIDENCIA > (PROV.DTA_PROVIDENCIA - 30) 
                                 and PP1.FORMA_CONTATO in ({pckCAC.RseFormaPre})
                             and exists (select CP2.CONTATO
                                          from CAC_PROVIDENCIA CP2
                                         where CP2.EMPRESA = CC1.EMPRESA
                                           and CP2.REVENDA = CC1.REVENDA
                                           and CP2.CONTATO = CC1.CONTATO
                                           and CP2.PROVIDENCIA = 
                                           (select min(CP3.PROVIDENCIA)
                                              from CAC_PROVIDENCIA CP3
                                             where CP2.EMPRESA = CP3.EMPRESA
                                               and CP2.REVENDA = CP3.REVENDA
                                               and CP2.CONTATO = CP3.CONTATO)
                                               and CP2.FORMA_CONTATO in ({pckCAC.RseFormaPre})))
                             or (PROV.PROVIDENCIA = 
                                (select max(CPV.PROVIDENCIA)
                                   from CAC_PROVIDENCIA CPV
                                  where CPV.EMPRESA = CC.EMPRESA
                                    and CPV.REVENDA = CC.REVENDA
                                    and CPV.CONTATO = CC.CONTATO
                                    and CPV.FORMA_CONTATO IN ({pckCAC.RseFormaPre})
                                    and CPV.DTA_PROVIDENCIA between :dtaIni
                                    and :dtaFim
                                    and CPV.DTA_PROVIDENCIA >
                                    (select max(CPV2.DTA_PROVIDENCIA) + 30
                                       from CAC_PROVIDENCIA CPV2
                                      where CPV2.EMPRESA = CPV.EMPRESA
                                        and CPV2.REVENDA = CPV.REVENDA
                                        and CPV2.CONTATO = CPV.CONTATO
                                        and CPV2.DTA_PROVIDENCIA < CPV.DTA_PROVIDENCIA)
                                        and EXISTS
                                        (select CP2.CONTATO
                                           from CAC_PROVIDENCIA CP2
                                          where CP2.EMPRESA = CC.EMPRESA
                                            and CP2.REVENDA = CC.REVENDA
                                            and CP2.CONTATO = CC.CONTATO
                                            and CP2.PROVIDENCIA = 
                                                (select MIN(CP3.PROVIDENCIA)
                                                from CAC_PROVIDENCIA CP3
                                               where CP2.EMPRESA = CP3.EMPRESA
                                                 and CP2.REVENDA = CP3.REVENDA
                                                 and CP2.CONTATO = CP3.CONTATO)
                                                 and CP2.FORMA_CONTATO in ({pckCAC.RseFormaPre})))))";
    }

    /// <summary>
    /// Wraps a detail fragment into a full SELECT DISTINCT of contact keys, dates, client name and
    /// a SITUACAO label ('F' becomes Fechado, anything else Aberto). The fragment must start with a
    /// comma plus extra columns or with FROM, include FVE in its FROM, and end inside an open WHERE
    /// so the appended "and" continues it. DISTINCT removes repeated rows produced by the joins.
    /// </summary>
    public string ComplementaSQLDetalhamento(string sqlDetalhe)
    {
      return " SELECT DISTINCT CC.EMPRESA Empresa,\n" +
          "                                          CC.REVENDA Revenda,\n" +
          "                                          CC.CONTATO Contato,\n" +
          "                                          CC.DTA_CONTATO DtaContato,\n" +
          "                                          CC.DTA_FECHAMENTO DtaFechamento,\n" +
          "                                          (select CLI.NOME\n" +
          "                                             from FAT_CLIENTE CLI\n" +
          "                                            where CC.CLIENTE = CLI.CLIENTE) Cliente,\n" +
          "                                          case CC.SITUACAO\n" +
          "                                          when 'F' then 'Fechado'\n" +
          "                                          else\n" +
          "                                          'Aberto' end SITUACAO " + sqlDetalhe + "\n" +
          "                                          and FVE.EMPRESA = CC.EMPRESA\n" +
          "                                          and FVE.REVENDA = CC.REVENDA\n" +
          "                                          and FVE.USUARIO = CC.USUARIO_ENCAMINHADO";
    }

    /// <summary>
    /// Counts questionnaire responses in the range for the RseQuestionario list, on walk-in
    /// contacts with a presencial providence. The response join is not de-duplicated, so a contact
    /// with two matching responses counts twice in summary mode. Detail mode merges them through
    /// DISTINCT, because the extra columns are constants.
    /// </summary>
    public string SQLLN(IndicadorRequest request, bool detalhamento)
    {
      string strSQL = "";

      ObterParametrosCacParametro pckCAC = RetornaParametrosCac(request.Empresa, request.Revenda);

      //--------------------------------------------------------
      //QKP010 - Expressão - Contagem de questionário com pedido
      //--------------------------------------------------------

      if (!detalhamento)
        strSQL = "SELECT COUNT (*) ";
      else
        strSQL = ", 1 PROVIDENCIA, 'LN' DES_PROVIDENCIA ";

      strSQL = strSQL + " FROM CAC_CONTATO CC, CAC_RESPOSTA RESP ";

      if (detalhamento)
        strSQL = strSQL + ", FAT_VENDEDOR FVE ";

      strSQL = strSQL + " WHERE CC.EMPRESA = :empresa\n" +
          "                            and CC.REVENDA = :revenda ";

      if (!string.IsNullOrEmpty(request.NovoUsado))
        strSQL = strSQL + " " + resumoGeral.MontaNovoUsado(request.NovoUsado) + " ";

      strSQL += $@" and CC.EMPRESA = RESP.EMPRESA
                         and CC.REVENDA = RESP.REVENDA
                         and CC.CONTATO = RESP.CONTATO
                         {SqlDesconsiderarPSIVeiculos()} 
                         and RESP.QUESTIONARIO in ({pckCAC.RseQuestionario})
                         and RESP.DTA_RESPOSTA between
                         :dtaIni
                         and :dtaFim
                         and CC.ORIGEM = 'V'
                         and CC.CONTATO in (select PROV.CONTATO
                                            from CAC_PROVIDENCIA PROV
                                           where CC.EMPRESA = PROV.EMPRESA
                                             and CC.REVENDA = PROV.REVENDA
                                             and CC.CONTATO = PROV.CONTATO
                                             and PROV.FORMA_CONTATO in ({pckCAC.RseFormaPre}))";

      if (!detalhamento)
        return strSQL = DbContext.Obter<string>(strSQL, new
        {
          request.Empresa,
          request.Revenda,
          dtaIni = request.DtaContatoIni.Date,
          dtaFim = request.DtaContatoFim.Date
        });
      else
        return strSQL;
    }
    #endregion

    /// <summary>
    /// Reads VWB_PARAMETRO.NUMERO_DN for the dealer. ExecutaProcesso shows it in row 0.1 only when
    /// the brand flag is set.
    /// </summary>
    public string ProcessoBuscaDNVW(int empresa, int revenda)
    {
      string strSQL = @"select NUMERO_DN 
                                    from VWB_PARAMETRO 
                                    where EMPRESA = :Empresa
                                        and REVENDA = :Revenda";

      return DbContext.Obter<string>(strSQL, new { empresa, revenda });
    }

    /// <summary>
    /// The fragment begins with " and" and uses alias CC, so it must follow a WHERE condition on
    /// CAC_CONTATO aliased CC. The subquery is correlated on the same column, so a null
    /// AGENDA_PESQUISA gives an empty subquery. NOT IN over an empty set is true, so such contacts
    /// stay in.
    /// </summary>
    public string SqlDesconsiderarPSIVeiculos()
    {
      return @" and CC.AGENDA_PESQUISA not in (select CAP.AGENDA_PESQUISA
                                                           from CAC_AGENDA_PESQUISA CAP
                                                          where CAP.EMPRESA = CC.EMPRESA
                                                            and CAP.REVENDA = CC.REVENDA
                                                            and CAP.AGENDA_PESQUISA = CC.AGENDA_PESQUISA
                                                            and CAP.TIPO_PESQUISA = 2) ";
    }

    /// <summary>
    /// Reads the contact-form code from VEI_PARAMETRO. Callers convert it with ToInt, and the
    /// builders place it in NOT IN (...) to skip that form when finding a contact's first
    /// providence.
    /// </summary>
    public string FormaAteVeiculo(int empresa, int revenda)
    {
      var strSQL = @" SELECT FORMA_CONTATO from VEI_PARAMETRO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda";

      return DbContext.Obter<string>(strSQL, new { empresa, revenda });
    }

    /// <summary>
    /// Returns an empty string when the report may run. Otherwise it returns a message naming the
    /// dealers whose PEC_PARAMETRO.DATA_ENCERRAMENTO falls in an earlier year and month than
    /// dtaFim. tipoRel "B" first moves dtaFim one month ahead and adds that period to the message.
    /// tipoRel "A" filters PEC_PARAMETRO by company alone.
    /// </summary>
    public string BloqueiaPecas(DateTime dtaFim, int empresa, int revenda, string revendaRel, string tipoRel = "")
    {
      int i = 0;
      string revendaRelAux = "";
      string umaRevRela = "";
      string umaRevRelaReplace = "";
      string dtaBloqueio = "";
      bool fAux = true;

      string retorno = "";
      string strSQL = @"SELECT EMPRESA as Empresa, REVENDA as Revenda, DATA_ENCERRAMENTO as DtaEncerramento
                           FROM PEC_PARAMETRO
                          WHERE ";

      if (tipoRel == "B")
        dtaFim = dtaFim.AddMonths(1);

      // An empty list returns "" before any query.
      if (string.IsNullOrEmpty(revendaRel))
        return retorno;

      // A comma- or dot-separated list is rewritten to "empresa.revenda" pairs for
      // SQLEmpresaRevendaFENLEMEXUtils. ExecutaProcesso passes a single dealer number, so this
      // block is not entered from there.
      if (revendaRel.Contains(',') || revendaRel.Contains("."))
      {
        // Any '.' in the list means it already holds empresa.revenda pairs, so it is passed on
        // unchanged.
        for (i = 0; i < revendaRel.Length; i++)
        {
          if (revendaRel[i].Equals('.'))
            fAux = false;
        }

        if (fAux)
        {
          // Example: empresa 1 and revendaRel "2,5" give "1.2,1.5". The last piece has no comma
          // after it, so it is flushed after the loop.
          for (int j = 0; j < revendaRel.Length; j++)
          {
            if (revendaRel[j].Equals(','))
            {
              revendaRelAux = revendaRelAux + umaRevRelaReplace + empresa + "." + umaRevRela;
              umaRevRela = "";
              umaRevRelaReplace = ",";
            }
            else
              umaRevRela = umaRevRela + revendaRel[j];
          }

          revendaRelAux = revendaRelAux + umaRevRelaReplace + empresa + "." + umaRevRela;
        }
        else
          revendaRelAux = revendaRel;
      }

      if (tipoRel == "A")
        strSQL = strSQL + "EMPRESA = :Empresa";
      else
        strSQL = strSQL + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(revendaRelAux, "EMPRESA", "REVENDA", 2);

      List<PecParametroBloqueiaPeca> dado = DbContext.ObterLista<PecParametroBloqueiaPeca>(strSQL, new { empresa, revenda });

      if (dado.Count != 0)
      {
        foreach (PecParametroBloqueiaPeca v in dado)
        {
          // A row is skipped, meaning not blocked, unless dtaFim's year and month come after the
          // closing date's. With a closing month of 5: dtaFim in month 5 of that year passes,
          // month 6 is blocked, any month of a later year is blocked, and any month of an earlier
          // year passes.
          if (dtaFim.Month <= v.DtaEncerramento.Month || dtaFim.Year != v.DtaEncerramento.Year)
          {
            if (dtaFim.Year <= v.DtaEncerramento.Year)
              continue;
          }

          // Blocked dealers are collected as empresa.revenda joined by commas, for example
          // "1.2,1.5".
          if (string.IsNullOrEmpty(dtaBloqueio))
            dtaBloqueio = v.Empresa + "." + v.Revenda;
          else
            dtaBloqueio = dtaBloqueio + "," + v.Empresa + "." + v.Revenda;
        }
      }

      if (!string.IsNullOrEmpty(dtaBloqueio))
      {
        // {0} receives the blocked list. ExecutaProcesso shows this text as its exception message.
        var aux = "A classificação de itens referente ao período informado não foi realizada na(s) revenda(s) [{0}]. Esse processo deve ser realizado em Peças > Gerenciamento do Estoque > Planejamento > Classificação por Freqüencia e Valor.";
        // For tipoRel "B" the message also states the month/year of dtaFim after the one-month
        // shift.
        if (tipoRel == "B")
          aux = aux + " É necessário a classificação do período " + dtaFim.Month + "/" + dtaFim.Year + ".";

        retorno = string.Format(aux, dtaBloqueio);
      }

      return retorno;
    }

    /// <summary>
    /// Lists the GER_AGENDAMENTO rows with MENU 999002 for every company and dealer, since MENU is
    /// the only filter.
    /// </summary>
    public List<RetornoAgendamento> RetornaAgendamento()
    {
      string strSQL = @"SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                USUARIO Usuario,
                                CONTADOR Contador,
                                FREQUENCIA Frequencia,
                                DIA_GERACAO DiaGeracao,
                                HORA_GERACAO HoraGeracao,
                                NOME_CONFIG NomeConfiguracao
                          FROM GER_AGENDAMENTO
                         WHERE MENU = 999002";
      return DbContext.ObterLista<RetornoAgendamento>(strSQL);
    }

    /// <summary>
    /// Builds the comma list of sale types for the new/used filters. Examples: novoVarejo and
    /// vendasCorp give "N,C"; novoVarejo and usados give "N,U," trimmed to "N,U"; no flags give "",
    /// and the builders then skip their MontaNovoUsado filter.
    /// </summary>
    public string RetornaNovoUsado(bool novoVarejo, bool usados, bool vendasCorp)
    {
      string strNovoUsado = "";
      if (novoVarejo) strNovoUsado = "N,";
      if (usados) strNovoUsado += "U,";
      if (vendasCorp) strNovoUsado += "C";
      // Removing only a trailing comma keeps the separators between codes.
      if (strNovoUsado.EndsWith(","))
        strNovoUsado = strNovoUsado.Remove(strNovoUsado.Length - 1);
      return strNovoUsado;
    }
  }
}

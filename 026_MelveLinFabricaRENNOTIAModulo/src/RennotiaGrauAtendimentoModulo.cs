/*
 * Builds the numbers behind a parts fill-rate dashboard for one Empresa/Revenda. It runs SQL over
 * sale invoices, lost-sale records, workshop part requests and pending parts, merges the rows in
 * memory by month, reason, ABC class, item or mobility class, and turns them into tables and chart
 * payloads through FuncoesDashboard.MontaDadosGrafico. Every report reads the parameter record
 * loaded by the constructor that takes Empresa and Revenda, so report methods must run on an
 * instance built that way. Each report calls ValidaFiltros first, then RetornaListaCanal for the
 * department codes of the IN clauses; the mobility reports share
 * RetornaSqlConsultaMobilidadeEstoque as a subquery.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
  /// <summary>
  /// Report methods don't depend on each other. Every intermediate list is a local, and the fields
  /// are only set in the constructor, so one instance can answer several report calls in any order.
  /// </summary>
  public class RennotiaGrauAtendimentoModulo : BaseModulo
  {
    /// <summary>
    /// Database type copied from the base connection. The literal "ORACLE" selects EXTRACT, ROWNUM
    /// and the Oracle ordering trick; any other value gets YEAR/MONTH and TOP. It is also passed to
    /// CNPUtils.DataPSql to format every date literal placed in the SQL.
    /// </summary>
    private readonly string BancoDados;

    /// <summary>
    /// Used only in the constructor, to load rennotiaParametro.
    /// </summary>
    private readonly RENNOTIAParametroModulo RENNOTIAParametroModulo;

    /// <summary>
    /// Converts each DadosGraficoModel into the chart payload stored in a result's Grafico.Grafico.
    /// </summary>
    private readonly FuncoesDashboard FuncoesDashboard;

    /// <summary>
    /// Per Empresa/Revenda configuration. It holds the six comma-separated motive lists
    /// (Vp...GrauAt) that classify lost sales, and CalculoMobilidadeGrauAt, where 'P' selects the
    /// 9-month, four-class mobility scale and any other value the 12-month scale with a D class. It
    /// is null when no record exists, and ValidaFiltros reports that case.
    /// </summary>
    private readonly RennotiaParametroModel rennotiaParametro;

    /// <summary>
    /// Twelve month abbreviations indexed by Mes - 1, so Mes 1 gives "Jan" and Mes 12 gives "Dez".
    /// A Mes outside 1 to 12 would index out of range, so month numbers must come from real dates.
    /// </summary>
    private readonly List<string> Meses;

    /// <summary>
    /// Sets every field the reports use; the parameter lookup is keyed by the Empresa and Revenda
    /// given here, not by the ones later sent in the request.
    /// </summary>
    public RennotiaGrauAtendimentoModulo(int Empresa, int Revenda)
    {
      // Read before any SQL is built, since every query string branches on it.
      this.BancoDados = this.ConexaoDat.BancoDados;
      this.RENNOTIAParametroModulo = new RENNOTIAParametroModulo();
      this.FuncoesDashboard = new FuncoesDashboard();
      this.Meses = new List<string>()
      {
        "Jan",
        "Fev",
        "Mar",
        "Abr",
        "Mai",
        "Jun",
        "Jul",
        "Ago",
        "Set",
        "Out",
        "Nov",
        "Dez"
      };
      // Loaded once per instance, so report calls on this instance all see the same motive lists
      // and mobility setting.
      this.rennotiaParametro = this.RENNOTIAParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel()
      {
        Empresa = Empresa,
        Revenda = Revenda
      });
    }

    /// <summary>
    /// Leaves BancoDados, Meses, FuncoesDashboard and rennotiaParametro unset. Only
    /// ExibirGrauAtendimento and RetornaFiltroPadrao, which read none of these fields, can be
    /// called on an instance built this way.
    /// </summary>
    public RennotiaGrauAtendimentoModulo()
    {
    }

    /// <summary>
    /// Tells whether the dashboard applies to the store: it returns true only when GerRevendaModulo
    /// reports both the Marca and the TipoMarca literals compared below.
    /// </summary>
    public bool ExibirGrauAtendimento(int Empresa, int Revenda)
    {
      GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
      // The non-short-circuit & evaluates both string comparisons; because both are plain equality
      // tests, the outcome is the same as with &&. Any other brand or type returns false.
      if (!(gerRevendaModulo.Marca == "RENNOTIA" & gerRevendaModulo.TipoMarca == "C"))
        return false;
      new RennotiaGrauAtendimentoModulo(Empresa, Revenda);
      return true;
    }

    /// <summary>
    /// Default filter for a first load. The period runs from January 1 of the current year to now,
    /// all three channels are on, and the detail selectors are 0 or empty, so the detail reports
    /// fail validation until the user picks a slice.
    /// </summary>
    public GrauAtendimentoFiltroPadraoResult RetornaFiltroPadrao(
      int empresa,
      int revenda)
    {
      DateTime now = DateTime.Now;
      return new GrauAtendimentoFiltroPadraoResult()
      {
        Empresa = empresa,
        Revenda = revenda,
        DataInicio = new DateTime(now.Year, 1, 1),
        DataFim = DateTime.Now,
        AnoMes = (DateTime.Now.Year * 100) + DateTime.Now.Month,
        ConsiderarCanalBalcao = true,
        ConsiderarCanalTelepeca = true,
        ConsiderarCanalOficina = true,
        MotivoVendaPerdidaDetalhes = 0,
        ClasseABCDetalhes = "",
        MobilidadeDetalhes = ""
      };
    }

    /// <summary>
    /// Monthly fill rate per channel over DataInicio..DataFim: served quantity over requested
    /// quantity, as a percentage rounded to two decimals. The result holds a table with one row per
    /// channel plus an all-channels row and one column per month plus Total. It also holds a line
    /// chart of the all-channels series and four cards for the month that contains DataFim.
    /// </summary>
    public GrauAtendimentoPeriodoResult GrauAtendimentoPeriodo(
      GrauAtendimentoRequest filtro)
    {
      // Requires a valid period and at least one enabled channel; the Empresa/Revenda and
      // parameter-record checks always run.
      this.ValidaFiltros(filtro, true, false, true);
      // Builds the caption of the chart series from the enabled channels joined by " e ". Balcão
      // plus Oficina give "Balcão e Oficina"; Tele Peças alone gives "Tele Peças". The separator
      // is set only after a name is written, so the text never starts with " e ".
      string separadorCanais = "";
      string descricaoCanais = "";
      if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false))
      {
        descricaoCanais = "Balcão";
        separadorCanais = " e ";
      }
      if (filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        descricaoCanais = descricaoCanais + separadorCanais + "Tele Peças";
        separadorCanais = " e ";
      }
      if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
        descricaoCanais = descricaoCanais + separadorCanais + "Oficina";
      if (this.RetornaListaCanal(filtro).Count == 3)
        descricaoCanais = "Todos Canais";
      // Seeds one zeroed accumulator per calendar month of the period, so months without any
      // activity still get a column showing 0.
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes> atendimentosMes = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
      // Steps with AddMonths from DataInicio and keeps its day of month. Example: with DataInicio
      // on the 15th and DataFim on the 10th of a later month, that last month is not seeded,
      // because its 15th falls after DataFim. Rows returned for such a month are appended by the
      // else branches below instead.
      for (DateTime dateTime = filtro.DataInicio.GetValueOrDefault(); dateTime <= filtro.DataFim.GetValueOrDefault(); dateTime = dateTime.AddMonths(1))
        atendimentosMes.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
        {
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          TotalDisponivelBalcao = Decimal.Zero,
          TotalSolicitadoBalcao = Decimal.Zero,
          TotalDisponivelTelePecas = Decimal.Zero,
          TotalSolicitadoTelePecas = Decimal.Zero,
          TotalDisponivelOficina = Decimal.Zero,
          TotalSolicitadoOficina = Decimal.Zero
        });
      // Year and month of the request date as SQL. Oracle needs EXTRACT; other databases use
      // YEAR/MONTH. The same fragment goes into select, group by and order by, so the grouping
      // matches the selected columns.
      string anoSolicitacao = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM OPS.DTA_SOLICITACAO) " : " YEAR(OPS.DTA_SOLICITACAO) ";
      string mesSolicitacao = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM OPS.DTA_SOLICITACAO) " : " MONTH(OPS.DTA_SOLICITACAO) ";
      // Workshop requests are read only when Oficina is on; they are not filtered by department,
      // since they come from service orders.
      if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
      {
        // Workshop requests of factory items in the period, summed per ABC class, year and month.
        // QtdSolicitado is the requested quantity and QtdDisponivel the allocated one. The class
        // is kept because the served quantity is computed differently for A and B than for the
        // other classes.
        string sqlOficina = $@"select PIR.CLASS_ABC ClassAbc,
                                {anoSolicitacao} Ano,
                                {mesSolicitacao} Mes,
                                sum(OPS.QUANTIDADE) QtdSolicitado,
                                sum(OPS.QTD_ALOCADA) QtdDisponivel
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                             and OPS.REVENDA = OOS.REVENDA
                                                             and OPS.CONTATO = OOS.CONTATO)
                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA
                                                          and PIR.REVENDA = OPS.REVENDA
                                                          and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                          where OOS.EMPRESA = {(object) filtro.Empresa}
                            and OOS.REVENDA = {(object) filtro.Revenda}
                            and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                        and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by PIR.CLASS_ABC, {anoSolicitacao}, {mesSolicitacao}
                          order by PIR.CLASS_ABC, {anoSolicitacao}, {mesSolicitacao}";
        foreach (RennotiaGrauAtendimentoModulo.DadosOficina dadosOficina in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosOficina>(sqlOficina))
        {
          // Served quantity. For a class containing A or B (case-insensitive regex), it is the
          // requested quantity minus any shortfall, which equals the smaller of requested and
          // allocated. For any other class, the whole request counts as served. Example: requested
          // 10, allocated 7 gives 7 for class A and 10 for class C; allocated 12 gives 10 for
          // class A.
          decimal qtdAtendida = !dadosOficina.ClassAbc.Match("A|B", RegexOptions.IgnoreCase).Success ? dadosOficina.QtdSolicitado : dadosOficina.QtdSolicitado - (dadosOficina.QtdSolicitado <= dadosOficina.QtdDisponivel ? Decimal.Zero : dadosOficina.QtdSolicitado - dadosOficina.QtdDisponivel);
          decimal qtdSolicitado = dadosOficina.QtdSolicitado;
          // Looks up the month's accumulator by Ano and Mes with a linear search; the list holds
          // at most one entry per month, because new entries are added only when the search fails.
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = atendimentosMes.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosOficina.Ano && r.Mes == dadosOficina.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalDisponivelOficina += qtdAtendida;
            dadosAtendimentoMes.TotalSolicitadoOficina += qtdSolicitado;
          }
          else
          {
            // A month the seed loop missed gets its own entry with the workshop values. The later
            // sort by year and month puts it in its proper column.
            atendimentosMes.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosOficina.Ano,
              Mes = dadosOficina.Mes,
              TotalDisponivelBalcao = Decimal.Zero,
              TotalSolicitadoBalcao = Decimal.Zero,
              TotalDisponivelTelePecas = Decimal.Zero,
              TotalSolicitadoTelePecas = Decimal.Zero,
              TotalDisponivelOficina = qtdAtendida,
              TotalSolicitadoOficina = qtdSolicitado
            });
          }
        }
      }
      // Counter sales and lost sales are read only when Balcão or Tele Peças is on. The department
      // codes in the IN list decide which of the two channels' rows come back.
      if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string anoDocumento = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) " : " YEAR(FMC.DTA_DOCUMENTO) ";
        string mesDocumento = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) " : " MONTH(FMC.DTA_DOCUMENTO) ";
        // Sold quantity of factory items on invoices in the period, per department IDENTIFICACAO,
        // year and month. Rows are kept only with FMC.STATUS 'F', transaction TIPO 'S' and
        // SUBTIPO_TRANSACAO 'N', contact ORIGEM 'P', and the department identification in the
        // enabled channel codes.
        string sqlBalcao = $@"select GD.IDENTIFICACAO IdentificacaoDepartamento,
                                {anoDocumento} Ano,
                                {mesDocumento} Mes,
                                sum(FMI.QUANTIDADE) QtdSolicitado
                           from FAT_MOVIMENTO_CAPA FMC
                          inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA
                                                            and FMC.REVENDA = FMI.REVENDA
                                                            and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                            and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                            and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                            and FMC.CONTADOR = FMI.CONTADOR)
                          inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                          inner join CAC_CONTATO CC on (CC.EMPRESA = FMC.EMPRESA 
                                                    and CC.REVENDA = FMC.REVENDA 
                                                    and CC.CONTATO = FMC.CONTATO)
                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                         and GD.REVENDA = CC.REVENDA
                                                         and GD.DEPARTAMENTO  = CC.DEPARTAMENTO)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = FMI.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)                               
                          where FMC.EMPRESA = {(object) filtro.Empresa}
                            and FMC.REVENDA = {(object) filtro.Revenda}
                            and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                      and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and FMC.STATUS = 'F' 
                            and FTT.TIPO = 'S'
                            and FTT.SUBTIPO_TRANSACAO = 'N'
                            and PIE.ITEM_DE_FABRICA = 'S'
                            and CC.ORIGEM = 'P'
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) this.RetornaListaCanal(filtro))})
                          group by GD.IDENTIFICACAO, {anoDocumento}, {mesDocumento}
                          order by GD.IDENTIFICACAO, {anoDocumento}, {mesDocumento}";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(sqlBalcao))
        {
          decimal disponivelBalcao = new decimal();
          decimal solicitadoBalcao = new decimal();
          decimal disponivelTelePecas = new decimal();
          decimal solicitadoTelePecas = new decimal();
          // Invoiced quantity counts as both requested and served, so a counter channel starts at
          // 100% for the month. Only the lost sales added afterwards lower its ratio. An
          // identification other than B and T, such as O when Oficina is also on, adds zeros.
          if (dadosBalcao.IdentificacaoDepartamento == "B")
          {
            disponivelBalcao = dadosBalcao.QtdSolicitado;
            solicitadoBalcao = dadosBalcao.QtdSolicitado;
          }
          else if (dadosBalcao.IdentificacaoDepartamento == "T")
          {
            disponivelTelePecas = dadosBalcao.QtdSolicitado;
            solicitadoTelePecas = dadosBalcao.QtdSolicitado;
          }
          // Same month lookup as for the workshop rows; counter and tele totals add to whatever
          // the workshop loop already stored for that month.
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = atendimentosMes.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalDisponivelBalcao += disponivelBalcao;
            dadosAtendimentoMes.TotalSolicitadoBalcao += solicitadoBalcao;
            dadosAtendimentoMes.TotalDisponivelTelePecas += disponivelTelePecas;
            dadosAtendimentoMes.TotalSolicitadoTelePecas += solicitadoTelePecas;
          }
          else
          {
            atendimentosMes.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosBalcao.Ano,
              Mes = dadosBalcao.Mes,
              TotalDisponivelBalcao = disponivelBalcao,
              TotalSolicitadoBalcao = solicitadoBalcao,
              TotalDisponivelTelePecas = disponivelTelePecas,
              TotalSolicitadoTelePecas = solicitadoTelePecas,
              TotalDisponivelOficina = Decimal.Zero,
              TotalSolicitadoOficina = Decimal.Zero
            });
          }
        }
        // Date fragments for the lost-sale date, built the same way as the other pairs.
        string anoVendaPerdida = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM PVP.DTA_VENDA_PERDIDA) " : " YEAR(PVP.DTA_VENDA_PERDIDA) ";
        string mesVendaPerdida = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM PVP.DTA_VENDA_PERDIDA) " : " MONTH(PVP.DTA_VENDA_PERDIDA) ";
        // Lost sales of factory items of class A or B, in the enabled channels, whose MOTIVO is in
        // either of the two stock-related parameter lists. The lists are pasted into the IN
        // clauses exactly as stored, so they must be comma-separated numeric codes for the SQL to
        // parse.
        string sqlVendaPerdida = $@"select GD.IDENTIFICACAO IdentificacaoDepartamento,
                                {anoVendaPerdida} Ano,
                                {mesVendaPerdida} Mes,
                                sum(PVP.QUANTIDADE) Quantidade
                           from PEC_VENDA_PERDIDA PVP
                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = PVP.EMPRESA
                                                         and GD.REVENDA = PVP.REVENDA
                                                         and GD.DEPARTAMENTO  = PVP.DEPARTAMENTO)                               
                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PVP.EMPRESA
                                                          and PIR.REVENDA = PVP.REVENDA
                                                          and PIR.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PVP.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                          where PVP.EMPRESA = {(object) filtro.Empresa}
                            and PVP.REVENDA = {(object) filtro.Revenda}
                            and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                          and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) this.RetornaListaCanal(filtro))})
                            and PIR.CLASS_ABC in ('A','B')
                            and PIE.ITEM_DE_FABRICA = 'S'
                            and (PVP.MOTIVO in ({(object) this.rennotiaParametro.VpEstoqInexistenteGrauAt})
                             or  PVP.MOTIVO in ({(object) this.rennotiaParametro.VpEstoqInsuficienteGrauAt}))
                          group by GD.IDENTIFICACAO, {anoVendaPerdida}, {mesVendaPerdida}
                          order by GD.IDENTIFICACAO, {anoVendaPerdida}, {mesVendaPerdida}";
        foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(sqlVendaPerdida))
        {
          decimal solicitadoBalcao = new decimal();
          decimal solicitadoTelePecas = new decimal();
          // Lost quantity goes only to the requested side. Example: 90 invoiced and 10 lost on
          // Balcão in one month give 90 served of 100 requested, 90.00%. Identifications other
          // than B and T add nothing.
          if (dadosVendaPerdida.IdentificacaoDepartamento == "B")
            solicitadoBalcao = dadosVendaPerdida.Quantidade;
          else if (dadosVendaPerdida.IdentificacaoDepartamento == "T")
            solicitadoTelePecas = dadosVendaPerdida.Quantidade;
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = atendimentosMes.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosVendaPerdida.Ano && r.Mes == dadosVendaPerdida.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalSolicitadoBalcao += solicitadoBalcao;
            dadosAtendimentoMes.TotalSolicitadoTelePecas += solicitadoTelePecas;
          }
          else
          {
            // A lost sale in a month with no accumulator creates one with nothing served, so that
            // channel shows 0% for the month.
            atendimentosMes.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosVendaPerdida.Ano,
              Mes = dadosVendaPerdida.Mes,
              TotalDisponivelBalcao = Decimal.Zero,
              TotalSolicitadoBalcao = solicitadoBalcao,
              TotalDisponivelTelePecas = Decimal.Zero,
              TotalSolicitadoTelePecas = solicitadoTelePecas,
              TotalDisponivelOficina = Decimal.Zero,
              TotalSolicitadoOficina = Decimal.Zero
            });
          }
        }
      }
      // Result skeleton. Each percentuais list becomes one table row, and percentuaisGrafico is
      // the only chart dataset, a copy of the all-channels values without the Total.
      List<decimal> percentuaisBalcao = new List<decimal>();
      List<decimal> percentuaisTelePecas = new List<decimal>();
      List<decimal> percentuaisOficina = new List<decimal>();
      List<decimal> percentuaisTodosCanais = new List<decimal>();
      List<decimal> percentuaisGrafico = new List<decimal>();
      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel();
      dadosGraficoModel.Dataset = new List<List<decimal>>();
      dadosGraficoModel.labels = new List<string>();
      dadosGraficoModel.LabelsChave = new List<string>();
      GrauAtendimentoPeriodoResult atendimentoPeriodoResult = new GrauAtendimentoPeriodoResult();
      atendimentoPeriodoResult.Cards = new List<EstruturaCards>();
      atendimentoPeriodoResult.Tabela = new EstruturaTabela();
      atendimentoPeriodoResult.Grafico = new EstruturaGrafico();
      atendimentoPeriodoResult.Tabela.TituloColunas = new List<string>();
      atendimentoPeriodoResult.Tabela.TituloLinhas = new List<string>();
      atendimentoPeriodoResult.Tabela.DadosTabela = new List<List<decimal>>();
      // The fixed row titles must stay in the same order as the lists added to DadosTabela at the
      // end of the method.
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Balcão");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Tele Peças");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Oficina");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Todos Geral");
      dadosGraficoModel.TipoGrafico = "line";
      dadosGraficoModel.LabelsChave.Add(descricaoCanais);
      dadosGraficoModel.fill = false;
      // Sorted by year, then month, so columns, labels and row values line up in time order,
      // including months appended outside the seed loop.
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes> mesesOrdenados = atendimentosMes.OrderBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>) (x => x.Ano)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>) (x => x.Mes)).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
      decimal totalDisponivelBalcao = new decimal();
      decimal totalDisponivelTelePecas = new decimal();
      decimal totalDisponivelOficina = new decimal();
      decimal totalSolicitadoBalcao = new decimal();
      decimal totalSolicitadoTelePecas = new decimal();
      decimal totalSolicitadoOficina = new decimal();
      foreach (RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes in mesesOrdenados)
      {
        // Per-channel monthly rate, rounded to two decimals. A channel with nothing requested
        // shows 0 instead of dividing by zero. Example: 45 served of 60 requested gives 75.00.
        decimal percentualBalcao = dadosAtendimentoMes.TotalSolicitadoBalcao != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelBalcao / dadosAtendimentoMes.TotalSolicitadoBalcao * 100M, 2) : Decimal.Zero;
        decimal percentualTelePecas = dadosAtendimentoMes.TotalSolicitadoTelePecas != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelTelePecas / dadosAtendimentoMes.TotalSolicitadoTelePecas * 100M, 2) : Decimal.Zero;
        decimal percentualOficina = dadosAtendimentoMes.TotalSolicitadoOficina != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelOficina / dadosAtendimentoMes.TotalSolicitadoOficina * 100M, 2) : Decimal.Zero;
        decimal percentualTodosCanais = new decimal();
        // The all-channels rate pools quantities instead of averaging percentages. Balcão 90 of
        // 100 and Oficina 10 of 50 give 100 of 150, 66.67, not the 55.00 average of 90 and 20.
        // Disabled channels hold zeros and do not affect the result.
        if (dadosAtendimentoMes.TotalSolicitadoBalcao + dadosAtendimentoMes.TotalSolicitadoTelePecas + dadosAtendimentoMes.TotalSolicitadoOficina > Decimal.Zero)
          percentualTodosCanais = Math.Round((dadosAtendimentoMes.TotalDisponivelBalcao + dadosAtendimentoMes.TotalDisponivelTelePecas + dadosAtendimentoMes.TotalDisponivelOficina) / (dadosAtendimentoMes.TotalSolicitadoBalcao + dadosAtendimentoMes.TotalSolicitadoTelePecas + dadosAtendimentoMes.TotalSolicitadoOficina) * 100M, 2);
        // Running totals over all listed months feed the Total column, with the same pooling rule.
        totalDisponivelBalcao += dadosAtendimentoMes.TotalDisponivelBalcao;
        totalDisponivelTelePecas += dadosAtendimentoMes.TotalDisponivelTelePecas;
        totalDisponivelOficina += dadosAtendimentoMes.TotalDisponivelOficina;
        totalSolicitadoBalcao += dadosAtendimentoMes.TotalSolicitadoBalcao;
        totalSolicitadoTelePecas += dadosAtendimentoMes.TotalSolicitadoTelePecas;
        totalSolicitadoOficina += dadosAtendimentoMes.TotalSolicitadoOficina;
        percentuaisBalcao.Add(percentualBalcao);
        percentuaisTelePecas.Add(percentualTelePecas);
        percentuaisOficina.Add(percentualOficina);
        percentuaisTodosCanais.Add(percentualTodosCanais);
        percentuaisGrafico.Add(percentualTodosCanais);
        // Column title: the month abbreviation plus the year's characters at index 2 and 3. For
        // month 3 of a four-digit year ending in 25 this gives "Mar/25".
        atendimentoPeriodoResult.Tabela.TituloColunas.Add(this.Meses[dadosAtendimentoMes.Mes - 1] + "/" + dadosAtendimentoMes.Ano.ToString().Substring(2, 2));
        // Cards are produced only for the entry whose year and month equal those of DataFim. If
        // that month has no entry, Cards stays empty; otherwise it holds four cards in a fixed
        // order.
        int ano = dadosAtendimentoMes.Ano;
        DateTime? dataFim = filtro.DataFim;
        int year = dataFim.GetValueOrDefault().Year;
        if (ano == year)
        {
          int mes = dadosAtendimentoMes.Mes;
          dataFim = filtro.DataFim;
          int month = dataFim.GetValueOrDefault().Month;
          if (mes == month)
          {
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Balcão",
              Percentual = percentualBalcao
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Tele Peças",
              Percentual = percentualTelePecas
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Oficina",
              Percentual = percentualOficina
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Todos Canais",
              Percentual = percentualTodosCanais
            });
          }
        }
        // Chart labels use the same format as the table columns, one per month, with no Total
        // label, matching percentuaisGrafico, which also has no Total.
        dadosGraficoModel.labels.Add(this.Meses[dadosAtendimentoMes.Mes - 1] + "/" + dadosAtendimentoMes.Ano.ToString().Substring(2, 2));
      }
      dadosGraficoModel.Dataset.Add(percentuaisGrafico);
      // Period totals come from summed quantities, so busy months weigh more than quiet ones;
      // nothing requested gives 0.
      decimal percentualTotalBalcao = totalSolicitadoBalcao == Decimal.Zero ? Decimal.Zero : Math.Round(totalDisponivelBalcao / totalSolicitadoBalcao * 100M, 2);
      decimal percentualTotalTelePecas = totalSolicitadoTelePecas == Decimal.Zero ? Decimal.Zero : Math.Round(totalDisponivelTelePecas / totalSolicitadoTelePecas * 100M, 2);
      decimal percentualTotalOficina = totalSolicitadoOficina == Decimal.Zero ? Decimal.Zero : Math.Round(totalDisponivelOficina / totalSolicitadoOficina * 100M, 2);
      decimal percentualTotalGeral = new decimal();
      if (totalSolicitadoOficina + totalSolicitadoBalcao + totalSolicitadoTelePecas > Decimal.Zero)
        percentualTotalGeral = Math.Round((totalDisponivelOficina + totalDisponivelBalcao + totalDisponivelTelePecas) / (totalSolicitadoOficina + totalSolicitadoBalcao + totalSolicitadoTelePecas) * 100M, 2);
      // The Total column is appended after the monthly columns, and each row list gets its period
      // value last to match.
      atendimentoPeriodoResult.Tabela.TituloColunas.Add("Total");
      percentuaisBalcao.Add(percentualTotalBalcao);
      percentuaisTelePecas.Add(percentualTotalTelePecas);
      percentuaisOficina.Add(percentualTotalOficina);
      percentuaisTodosCanais.Add(percentualTotalGeral);
      // The order of these four rows must match the TituloLinhas added earlier: Balcão, Tele
      // Peças, Oficina, then all channels.
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(percentuaisBalcao);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(percentuaisTelePecas);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(percentuaisOficina);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(percentuaisTodosCanais);
      // Only the all-channels series is charted; the per-channel rates appear only in the table
      // and the cards.
      atendimentoPeriodoResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      atendimentoPeriodoResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return atendimentoPeriodoResult;
    }

    /// <summary>
    /// Lost-sale and pending-part quantities in the period, grouped by reason and charted as a pie
    /// of the 15 largest. Codes 1 and 2 are pending-part groups, codes 3 to 8 are the
    /// parameter-driven categories, and any other lost-sale motive is kept on its own as 90000 plus
    /// its code. ListaIdMotivoVendaPerdida returns these codes so one can be sent back as
    /// MotivoVendaPerdidaDetalhes to GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes.
    /// </summary>
    public GrauAtendimentoPeriodoMotivoVendaPerdidaResult GrauAtendimentoPeriodoMotivoVendaPerdida(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida> atendimentosMotivo = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
      // Each parameter is a comma-separated list of motive codes, turned into integers by Split
      // and int.Parse. ValidaFiltros only rejects null or empty strings, so an empty piece, as
      // from a trailing comma, or a non-numeric piece makes int.Parse throw FormatException here.
      List<int> motivosEstoqueInexistente = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInexistenteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> motivosEstoqueInsuficiente = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInsuficienteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> motivosBackOrderFabrica = ((IEnumerable<string>) this.rennotiaParametro.VpBoFabricaGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> motivosPrecoSuperior = ((IEnumerable<string>) this.rennotiaParametro.VpPrecoSuperiorGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> motivosRestricaoCredito = ((IEnumerable<string>) this.rennotiaParametro.VpRestricaoCreditoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> motivosCotacao = ((IEnumerable<string>) this.rennotiaParametro.VpCotacaoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<string> canais = this.RetornaListaCanal(filtro);
      // Lost sales of factory items in the enabled channels, summed per motive together with its
      // GER_MOTIVO description. Unlike the period report, there is no class or motive restriction,
      // so every motive appears.
      string sqlVendaPerdida = $@"select PVP.MOTIVO Motivo,
                                   GM.DES_MOTIVO DesMotivo,
                                   sum(PVP.QUANTIDADE) Quantidade
                              from PEC_VENDA_PERDIDA PVP
                             inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = PVP.EMPRESA
                                                            and GD.REVENDA = PVP.REVENDA
                                                            and GD.DEPARTAMENTO  = PVP.DEPARTAMENTO)                               
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PVP.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                             inner join GER_MOTIVO GM on (GM.EMPRESA = PVP.EMPRESA
                                                      and GM.REVENDA = PVP.REVENDA
                                                      and GM.MOTIVO = PVP.MOTIVO)
                             where PVP.EMPRESA = {(object) filtro.Empresa}
                               and PVP.REVENDA = {(object) filtro.Revenda}
                               and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                             and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PVP.MOTIVO, GM.DES_MOTIVO";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(sqlVendaPerdida))
      {
        int motivo = 0;
        string descricaoMotivo = "";
        // The lists are checked in a fixed order, so a code present in several lists lands in the
        // first matching category: estoque inexistente, insuficiente, back order, preço superior,
        // restrição de crédito, then cotação.
        if (motivosEstoqueInexistente.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 3;
          descricaoMotivo = MotivoVendaPerdida.EstoqueInexistente.ObterDescricao();
        }
        else if (motivosEstoqueInsuficiente.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 4;
          descricaoMotivo = MotivoVendaPerdida.EstoqueInsuficiente.ObterDescricao();
        }
        else if (motivosBackOrderFabrica.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 5;
          descricaoMotivo = MotivoVendaPerdida.BackOrderFabrica.ObterDescricao();
        }
        else if (motivosPrecoSuperior.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 6;
          descricaoMotivo = MotivoVendaPerdida.PrecoSuperior.ObterDescricao();
        }
        else if (motivosRestricaoCredito.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 7;
          descricaoMotivo = MotivoVendaPerdida.RestricaoCredito.ObterDescricao();
        }
        else if (motivosCotacao.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 8;
          descricaoMotivo = MotivoVendaPerdida.Cotacao.ObterDescricao();
        }
        else
        {
          // An unlisted motive keeps its own slice with its GER_MOTIVO description. Adding 90000
          // keeps it apart from codes 1 to 8; for example motive 15 becomes 90015, and the details
          // report subtracts 90000 to get 15 back.
          motivo = 90000 + dadosVendaPerdida.Motivo;
          descricaoMotivo = dadosVendaPerdida.DesMotivo;
        }
        // Merges by the final code, so several raw motives from the same parameter list are summed
        // into one slice.
        RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = atendimentosMotivo.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
        if (motivoVendaPerdida != null)
        {
          motivoVendaPerdida.Quantidade += dadosVendaPerdida.Quantidade;
        }
        else
        {
          motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
          {
            MotivoVendaPerdida = motivo,
            DesMotivoVendaPerdida = descricaoMotivo,
            Quantidade = dadosVendaPerdida.Quantidade
          };
          atendimentosMotivo.Add(motivoVendaPerdida);
        }
      }
      bool? considerarCanal = filtro.ConsiderarCanalBalcao;
      // Pending counter and tele parts are read only when Balcão or Tele Peças is on. The channel
      // list used in the query may still contain O if Oficina is also on.
      if (considerarCanal.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        // Pending parts of factory items included in the period, with TIPO_PROVIDENCIA other than
        // '9' and contact ORIGEM 'P'. They are split into code 1 when DISPONIVEL is null or 0 and
        // code 2 otherwise. These two codes share the numbering with the lost-sale categories,
        // which start at 3.
        string sqlPecasPendentes = $@"select sum(OPP.QUANTIDADE) Quantidade,
                                case when coalesce(OPP.DISPONIVEL,0) = 0 then 1 else 2 end Motivo
                           from OFI_PECA_PENDENTE OPP
                          inner join CAC_CONTATO CC on (CC.EMPRESA = OPP.EMPRESA
                                                    and CC.REVENDA = OPP.REVENDA
                                                    and CC.CONTATO = OPP.CONTATO)
                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                         and GD.REVENDA = CC.REVENDA
                                                         and GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPP.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                          where OPP.TIPO_PROVIDENCIA != '9'
                            and OPP.EMPRESA = {(object) filtro.Empresa}
                            and OPP.REVENDA = {(object) filtro.Revenda}
                            and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                     and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and CC.ORIGEM = 'P'
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by case when coalesce(OPP.DISPONIVEL,0) = 0 then 1 else 2 end";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          string descricaoMotivo = "";
          if (1 == pecasPendentes.Motivo)
            descricaoMotivo = MotivoVendaPerdida.SemDisponibilidade.ObterDescricao();
          else
            descricaoMotivo = MotivoVendaPerdida.DisponibilidadeParcial.ObterDescricao();
          // Matches on code 1 or 2, so the workshop rows below add into the same two slices
          // instead of creating new ones.
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = atendimentosMotivo.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == pecasPendentes.Motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
          if (motivoVendaPerdida != null)
          {
            motivoVendaPerdida.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
            {
              MotivoVendaPerdida = pecasPendentes.Motivo,
              DesMotivoVendaPerdida = descricaoMotivo,
              Quantidade = pecasPendentes.Quantidade
            };
            atendimentosMotivo.Add(motivoVendaPerdida);
          }
        }
      }
      considerarCanal = filtro.ConsiderarCanalOficina;
      if (considerarCanal.GetValueOrDefault(false))
      {
        // Workshop shortfall: the requested quantity minus the allocated one (null counts as 0),
        // only where the remainder is positive. Code 1 means nothing was allocated, code 2 that
        // part was. Example: 10 requested and 4 allocated add 6 under code 2.
        string sqlPecasPendentes = $@"select sum(OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) Quantidade,
                                case when coalesce(OPS.QTD_ALOCADA,0) = 0 then 1 else 2 end Motivo
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                             and OPS.REVENDA = OOS.REVENDA
                                                             and OPS.CONTATO = OOS.CONTATO)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          where OOS.EMPRESA = {(object) filtro.Empresa}
                            and OOS.REVENDA = {(object) filtro.Revenda}
                            and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                        and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and (OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) > 0
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by case when coalesce(OPS.QTD_ALOCADA,0) = 0 then 1 else 2 end";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          string descricaoMotivo = "";
          if (1 == pecasPendentes.Motivo)
            descricaoMotivo = MotivoVendaPerdida.SemDisponibilidade.ObterDescricao();
          else
            descricaoMotivo = MotivoVendaPerdida.DisponibilidadeParcial.ObterDescricao();
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = atendimentosMotivo.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == pecasPendentes.Motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
          if (motivoVendaPerdida != null)
          {
            motivoVendaPerdida.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
            {
              MotivoVendaPerdida = pecasPendentes.Motivo,
              DesMotivoVendaPerdida = descricaoMotivo,
              Quantidade = pecasPendentes.Quantidade
            };
            atendimentosMotivo.Add(motivoVendaPerdida);
          }
        }
      }
      // The 15 largest by quantity. OrderByDescending is stable, so ties keep the order in which
      // the slices were created.
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida> topMotivos = atendimentosMotivo.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, Decimal>) (x => x.Quantidade)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>(15).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
      GrauAtendimentoPeriodoMotivoVendaPerdidaResult motivoVendaPerdidaResult = new GrauAtendimentoPeriodoMotivoVendaPerdidaResult();
      motivoVendaPerdidaResult.Grafico = new EstruturaGrafico();
      motivoVendaPerdidaResult.ListaIdMotivoVendaPerdida = new List<int>();

      // Labels, dataset values and ListaIdMotivoVendaPerdida are filled in one loop, so index i in
      // each refers to the same reason.
      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Vendas Perdidas (Top 15)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> quantidades = new List<Decimal>();
      foreach (var dadosAtendimentoMotivoVendaPerdida in topMotivos)
      {
        dadosGraficoModel.labels.Add(dadosAtendimentoMotivoVendaPerdida.DesMotivoVendaPerdida);
        quantidades.Add(dadosAtendimentoMotivoVendaPerdida.Quantidade);
        motivoVendaPerdidaResult.ListaIdMotivoVendaPerdida.Add(dadosAtendimentoMotivoVendaPerdida.MotivoVendaPerdida);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      motivoVendaPerdidaResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      motivoVendaPerdidaResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return motivoVendaPerdidaResult;
    }

    /// <summary>
    /// Items behind one reason slice, top 10 by quantity. MotivoVendaPerdidaDetalhes holds a code
    /// made by the motive report: 1 or 2 reads pending parts, 3 to 8 reads lost sales with that
    /// parameter list's motives, and any other code is taken as 90000 plus a raw motive.
    /// </summary>
    public GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes(
      GrauAtendimentoRequest filtro)
    {
      // Also requires a non-zero MotivoVendaPerdidaDetalhes, in addition to the period and channel
      // checks.
      this.ValidaFiltros(filtro, true, false, true, true, false, false);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes> itensVendaPerdida = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
      List<string> canais = this.RetornaListaCanal(filtro);
      int motivoSelecionado = filtro.MotivoVendaPerdidaDetalhes.GetValueOrDefault();
      if (motivoSelecionado != 1 && motivoSelecionado != 2)
      {
        // Turns the slice code into raw motives for the IN clause. Codes 3 to 8 take the matching
        // parameter list; any other code subtracts 90000, so 90015 gives motive 15. A code the
        // motive report never makes, such as 9, turns into a negative motive that matches no rows.
        List<int> motivosSelecionados = new List<int>();
        if (motivoSelecionado == 3)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInexistenteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 4)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInsuficienteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 5)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpBoFabricaGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 6)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpPrecoSuperiorGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 7)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpRestricaoCreditoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 8)
          motivosSelecionados = ((IEnumerable<string>) this.rennotiaParametro.VpCotacaoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else
          motivosSelecionados.Add(motivoSelecionado - 90000);
        // Lost quantity per item for those motives, channels and factory items. The inner join
        // with GER_MOTIVO keeps only motives that have a record there, which is the same join the
        // motive report used.
        string sqlVendaPerdida = $@"select PVP.ITEM_ESTOQUE ItemEstoque,
                                       PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                       PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                                       sum(PVP.QUANTIDADE) Quantidade
                                  from PEC_VENDA_PERDIDA PVP
                                 inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = PVP.EMPRESA
                                                                and GD.REVENDA = PVP.REVENDA
                                                                and GD.DEPARTAMENTO = PVP.DEPARTAMENTO)                               
                                 inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PVP.EMPRESA
                                                                 and PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                                 inner join GER_MOTIVO GM on (GM.EMPRESA = PVP.EMPRESA
                                                          and GM.REVENDA = PVP.REVENDA
                                                          and GM.MOTIVO = PVP.MOTIVO)
                                 where PVP.EMPRESA = {(object) filtro.Empresa}
                                   and PVP.REVENDA = {(object) filtro.Revenda}
                                   and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                                 and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                                   and PVP.MOTIVO in ({(object) string.Join<int>(',', (IEnumerable<int>) motivosSelecionados)})
                                   and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                                   and PIE.ITEM_DE_FABRICA = 'S'
                                 group by PVP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
        using (List<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>.Enumerator enumerator = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(sqlVendaPerdida).GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            RennotiaGrauAtendimentoModulo.DadosVendaPerdida vendaPerdida = enumerator.Current;
            // Merges by ItemEstoque into itensVendaPerdida, the list ranked at the end.
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = itensVendaPerdida.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == vendaPerdida.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
            if (motivoVendaPerdidaDetalhes != null)
            {
              motivoVendaPerdidaDetalhes.Quantidade += vendaPerdida.Quantidade;
            }
            else
            {
              motivoVendaPerdidaDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes()
              {
                ItemEstoque = vendaPerdida.ItemEstoque,
                ItemEstoquePub = vendaPerdida.ItemEstoquePub,
                DesItemEstoque = vendaPerdida.DesItemEstoque,
                Quantidade = vendaPerdida.Quantidade
              };
              itensVendaPerdida.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
      }
      else
      {
        // Codes 1 and 2 read pending parts instead of lost sales. The counter and tele query and
        // the workshop query each run only when their channels are on, and both add into the same
        // per-item list.
        if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
        {
          string filtroDisponibilidade = "";
          // Code 1 keeps rows with nothing available and code 2 rows with some. The condition text
          // is spliced directly into the WHERE clause below.
          if (motivoSelecionado == 1)
            filtroDisponibilidade = " and coalesce(OPP.DISPONIVEL,0) = 0 ";
          else if (motivoSelecionado == 2)
            filtroDisponibilidade = " and coalesce(OPP.DISPONIVEL,0) > 0 ";
          // Pending counter and tele parts per item, with the same filters as the motive report
          // plus the availability condition.
          string sqlPecasPendentes = $@"select PIE.ITEM_ESTOQUE ItemEstoque,
                                           PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                           PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                           sum(OPP.QUANTIDADE) Quantidade
                                      from OFI_PECA_PENDENTE OPP
                                     inner join CAC_CONTATO CC on (CC.EMPRESA = OPP.EMPRESA
                                                               and CC.REVENDA = OPP.REVENDA
                                                               and CC.CONTATO = OPP.CONTATO)
                                     inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                                    and GD.REVENDA = CC.REVENDA
                                                                    and GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPP.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                                     where OPP.TIPO_PROVIDENCIA != '9'
                                       and OPP.EMPRESA = {(object) filtro.Empresa}
                                       and OPP.REVENDA = {(object) filtro.Revenda}
                                       and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                                and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                                       and CC.ORIGEM = 'P'
                                       and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                                       and PIE.ITEM_DE_FABRICA = 'S'
                                       {filtroDisponibilidade}
                                     group by PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
          foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
          {
            // Merges by item, so an item pending both at the counter and in the workshop ends up
            // as one entry with the summed quantity.
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = itensVendaPerdida.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
            if (motivoVendaPerdidaDetalhes != null)
            {
              motivoVendaPerdidaDetalhes.Quantidade += pecasPendentes.Quantidade;
            }
            else
            {
              motivoVendaPerdidaDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes()
              {
                ItemEstoque = pecasPendentes.ItemEstoque,
                ItemEstoquePub = pecasPendentes.ItemEstoquePub,
                DesItemEstoque = pecasPendentes.DesItemEstoque,
                Quantidade = pecasPendentes.Quantidade
              };
              itensVendaPerdida.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
        if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
        {
          string filtroDisponibilidade = "";
          // The workshop version of the split tests the allocated quantity: code 1 for none
          // allocated, code 2 for some.
          if (motivoSelecionado == 1)
            filtroDisponibilidade = " and coalesce(OPS.QTD_ALOCADA,0) = 0 ";
          else if (motivoSelecionado == 2)
            filtroDisponibilidade = " and coalesce(OPS.QTD_ALOCADA,0) > 0 ";
          // Unallocated workshop quantity per item, only where the remainder is positive, limited
          // by the same allocation condition.
          string sqlPecasPendentes = $@"select PIE.ITEM_ESTOQUE ItemEstoque,
                                           PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                           PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                           sum(OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) Quantidade
                                      from OFI_ORDEM_SERVICO OOS
                                     inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                                        and OPS.REVENDA = OOS.REVENDA
                                                                        and OPS.CONTATO = OOS.CONTATO)
                                     inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA
                                                                     and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                     where OOS.EMPRESA = {(object) filtro.Empresa}
                                       and OOS.REVENDA = {(object) filtro.Revenda}
                                       and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                                   and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                                       and (OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) > 0
                                       and PIE.ITEM_DE_FABRICA = 'S'
                                       {filtroDisponibilidade}
                                     group by PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
          foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
          {
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = itensVendaPerdida.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
            if (motivoVendaPerdidaDetalhes != null)
            {
              motivoVendaPerdidaDetalhes.Quantidade += pecasPendentes.Quantidade;
            }
            else
            {
              motivoVendaPerdidaDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes()
              {
                ItemEstoque = pecasPendentes.ItemEstoque,
                ItemEstoquePub = pecasPendentes.ItemEstoquePub,
                DesItemEstoque = pecasPendentes.DesItemEstoque,
                Quantidade = pecasPendentes.Quantidade
              };
              itensVendaPerdida.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
      }
      // Top 10 by quantity, with ties ordered by description ascending so the result is
      // repeatable.
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes> topItens = itensVendaPerdida.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, Decimal>) (x => x.Quantidade)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, string>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, string>) (x => x.DesItemEstoque)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>(10).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
      GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult motivoVendaPerdidaDetalhesResult = new GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult();
      motivoVendaPerdidaDetalhesResult.Grafico = new EstruturaGrafico();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Itens de Vendas Perdidas (Top 10)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> quantidades = new List<Decimal>();
      foreach (var motivoVendaPerdidaDetalhes in topItens)
      {
        // Each label is the public item code, " - ", then the description; the quantity at the
        // same index sizes its slice.
        dadosGraficoModel.labels.Add(motivoVendaPerdidaDetalhes.ItemEstoquePub + " - " + motivoVendaPerdidaDetalhes.DesItemEstoque);
        quantidades.Add(motivoVendaPerdidaDetalhes.Quantidade);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      motivoVendaPerdidaDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      motivoVendaPerdidaDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return motivoVendaPerdidaDetalhesResult;
    }

    /// <summary>
    /// Lost and pending quantity grouped by the item's ABC class and shown as a pie, largest first.
    /// ListaIdCurvaABC lists the classes in the same order, so one can be sent back as
    /// ClasseABCDetalhes to GrauAtendimentoPeriodoCurvaABCDetalhes.
    /// </summary>
    public GrauAtendimentoPeriodoCurvaABCResult GrauAtendimentoPeriodoCurvaABC(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC> atendimentosCurvaAbc = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
      List<string> canais = this.RetornaListaCanal(filtro);
      // Lost sales in the period and channels, per class, with no motive filter.
      string sqlVendaPerdida = $@"select PIR.CLASS_ABC ClassAbc,
                                   sum(PVP.QUANTIDADE) Quantidade
                              from PEC_VENDA_PERDIDA PVP
                             inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = PVP.EMPRESA
                                                            and GD.REVENDA = PVP.REVENDA
                                                            and GD.DEPARTAMENTO  = PVP.DEPARTAMENTO)
                             inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PVP.EMPRESA
                                                             and PIR.REVENDA = PVP.REVENDA
                                                             and PIR.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PVP.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                             inner join GER_MOTIVO GM on (GM.EMPRESA = PVP.EMPRESA
                                                      and GM.REVENDA = PVP.REVENDA
                                                      and GM.MOTIVO = PVP.MOTIVO)
                             where PVP.EMPRESA = {(object) filtro.Empresa}
                               and PVP.REVENDA = {(object) filtro.Revenda}
                               and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                             and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PIR.CLASS_ABC";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(sqlVendaPerdida))
      {
        // Merges by class string. A null class from the database forms its own entry, because null
        // == null is true for C# strings.
        RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = atendimentosCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == dadosVendaPerdida.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
        if (atendimentoCurvaAbc != null)
        {
          atendimentoCurvaAbc.Quantidade += dadosVendaPerdida.Quantidade;
        }
        else
        {
          atendimentoCurvaAbc = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC()
          {
            ClassAbc = dadosVendaPerdida.ClassAbc,
            Quantidade = dadosVendaPerdida.Quantidade
          };
          atendimentosCurvaAbc.Add(atendimentoCurvaAbc);
        }
      }
      bool? considerarCanal = filtro.ConsiderarCanalBalcao;
      if (considerarCanal.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        // Pending counter and tele parts per class, with the same filters as in the motive report.
        string sqlPecasPendentes = $@" SELECT PIR.CLASS_ABC ClassAbc,
                                 sum(OPP.QUANTIDADE) Quantidade
                            from OFI_PECA_PENDENTE OPP
                           inner join CAC_CONTATO CC on (CC.EMPRESA = OPP.EMPRESA
                                                     and CC.REVENDA = OPP.REVENDA
                                                     and CC.CONTATO = OPP.CONTATO)
                           inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                          and GD.REVENDA = CC.REVENDA
                                                          and GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                           inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPP.EMPRESA
                                                           and PIR.REVENDA = OPP.REVENDA
                                                           and PIR.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                           inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPP.EMPRESA
                                                           and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                          where OPP.TIPO_PROVIDENCIA != '9'
                            and OPP.EMPRESA = {(object) filtro.Empresa}
                            and OPP.REVENDA = {(object) filtro.Revenda}
                            and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                     and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and CC.ORIGEM = 'P'
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by PIR.CLASS_ABC";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = atendimentosCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == pecasPendentes.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
          if (atendimentoCurvaAbc != null)
          {
            atendimentoCurvaAbc.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            atendimentoCurvaAbc = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC()
            {
              ClassAbc = pecasPendentes.ClassAbc,
              Quantidade = pecasPendentes.Quantidade
            };
            atendimentosCurvaAbc.Add(atendimentoCurvaAbc);
          }
        }
      }
      considerarCanal = filtro.ConsiderarCanalOficina;
      if (considerarCanal.GetValueOrDefault(false))
      {
        // Unallocated workshop quantity per class, only where the remainder is positive.
        string sqlPecasPendentes = $@"select PIR.CLASS_ABC ClassAbc,
                                sum(OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) Quantidade
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                             and OPS.REVENDA = OOS.REVENDA
                                                             and OPS.CONTATO = OOS.CONTATO)
                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA
                                                          and PIR.REVENDA = OPS.REVENDA
                                                          and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          where OOS.EMPRESA = {(object) filtro.Empresa}
                            and OOS.REVENDA = {(object) filtro.Revenda}
                            and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                        and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and (OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) > 0
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by PIR.CLASS_ABC";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = atendimentosCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == pecasPendentes.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
          if (atendimentoCurvaAbc != null)
          {
            atendimentoCurvaAbc.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            atendimentoCurvaAbc = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC()
            {
              ClassAbc = pecasPendentes.ClassAbc,
              Quantidade = pecasPendentes.Quantidade
            };
            atendimentosCurvaAbc.Add(atendimentoCurvaAbc);
          }
        }
      }

      GrauAtendimentoPeriodoCurvaABCResult curvaAbcResult = new GrauAtendimentoPeriodoCurvaABCResult();
      curvaAbcResult.Grafico = new EstruturaGrafico();
      curvaAbcResult.ListaIdCurvaABC = new List<string>();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Curva ABC" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> quantidades = new List<Decimal>();
      // All classes are charted, with no top-N cut, sorted by quantity descending; labels and ids
      // are pushed together, so they keep the same index.
      foreach (var atendimentoCurvaAbc in atendimentosCurvaAbc.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, Decimal>) (x => x.Quantidade)))
      {
        dadosGraficoModel.labels.Add(atendimentoCurvaAbc.ClassAbc);
        quantidades.Add(atendimentoCurvaAbc.Quantidade);
        curvaAbcResult.ListaIdCurvaABC.Add(atendimentoCurvaAbc.ClassAbc);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      curvaAbcResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      curvaAbcResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return curvaAbcResult;
    }

    /// <summary>
    /// Items of one ABC class, ranked by lost plus pending quantity, top 10. The three sources are
    /// the same as in the class report, each restricted to PIR.CLASS_ABC equal to the chosen class.
    /// </summary>
    public GrauAtendimentoPeriodoCurvaABCDetalhesResult GrauAtendimentoPeriodoCurvaABCDetalhes(
      GrauAtendimentoRequest filtro)
    {
      // Also requires a non-empty ClasseABCDetalhes.
      this.ValidaFiltros(filtro, true, false, true, false, true);
      // Single quotes are doubled because the class is placed inside a quoted SQL literal, so "A'"
      // becomes "A''" and the literal still ends where intended.
      string classeAbc = filtro.ClasseABCDetalhes.Replace("'", "''");
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes> itensCurvaAbc = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
      List<string> canais = this.RetornaListaCanal(filtro);
      string sqlVendaPerdida = $@"select PVP.ITEM_ESTOQUE ItemEstoque,
                                   PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                   PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                   sum(PVP.QUANTIDADE) Quantidade
                              from PEC_VENDA_PERDIDA PVP
                             inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = PVP.EMPRESA
                                                            and GD.REVENDA = PVP.REVENDA
                                                            and GD.DEPARTAMENTO  = PVP.DEPARTAMENTO)
                             inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PVP.EMPRESA
                                                             and PIR.REVENDA = PVP.REVENDA
                                                             and PIR.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                             inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PVP.EMPRESA
                                                             and PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                             inner join GER_MOTIVO GM on (GM.EMPRESA = PVP.EMPRESA
                                                      and GM.REVENDA = PVP.REVENDA
                                                      and GM.MOTIVO = PVP.MOTIVO)
                             where PVP.EMPRESA = {(object) filtro.Empresa}
                               and PVP.REVENDA = {(object) filtro.Revenda}
                               and PVP.DTA_VENDA_PERDIDA between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                             and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                               and PIR.CLASS_ABC = '{classeAbc}'
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PVP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(sqlVendaPerdida))
      {
        // Merges by item across lost sales, pending counter parts and workshop shortfall.
        RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = itensCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == dadosVendaPerdida.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
        if (curvaAbcDetalhes != null)
        {
          curvaAbcDetalhes.Quantidade += dadosVendaPerdida.Quantidade;
        }
        else
        {
          curvaAbcDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes()
          {
            ItemEstoque = dadosVendaPerdida.ItemEstoque,
            ItemEstoquePub = dadosVendaPerdida.ItemEstoquePub,
            DesItemEstoque = dadosVendaPerdida.DesItemEstoque,
            Quantidade = dadosVendaPerdida.Quantidade
          };
          itensCurvaAbc.Add(curvaAbcDetalhes);
        }
      }
      bool? considerarCanal = filtro.ConsiderarCanalBalcao;
      if (considerarCanal.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string sqlPecasPendentes = $@" SELECT OPP.ITEM_ESTOQUE ItemEstoque,
                                 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                 PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                 sum(OPP.QUANTIDADE) Quantidade
                            from OFI_PECA_PENDENTE OPP
                           inner join CAC_CONTATO CC on (CC.EMPRESA = OPP.EMPRESA
                                                     and CC.REVENDA = OPP.REVENDA
                                                     and CC.CONTATO = OPP.CONTATO)
                           inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                          and GD.REVENDA = CC.REVENDA
                                                          and GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                           inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPP.EMPRESA
                                                           and PIR.REVENDA = OPP.REVENDA
                                                           and PIR.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                           inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPP.EMPRESA
                                                           and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
                          where OPP.TIPO_PROVIDENCIA != '9'
                            and OPP.EMPRESA = {(object) filtro.Empresa}
                            and OPP.REVENDA = {(object) filtro.Revenda}
                            and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                     and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and CC.ORIGEM = 'P'
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) canais)})
                            and PIR.CLASS_ABC = '{classeAbc}'
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by OPP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = itensCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
          if (curvaAbcDetalhes != null)
          {
            curvaAbcDetalhes.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            curvaAbcDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes()
            {
              ItemEstoque = pecasPendentes.ItemEstoque,
              ItemEstoquePub = pecasPendentes.ItemEstoquePub,
              DesItemEstoque = pecasPendentes.DesItemEstoque,
              Quantidade = pecasPendentes.Quantidade
            };
            itensCurvaAbc.Add(curvaAbcDetalhes);
          }
        }
      }
      considerarCanal = filtro.ConsiderarCanalOficina;
      if (considerarCanal.GetValueOrDefault(false))
      {
        string sqlPecasPendentes = $@"select OPS.ITEM_ESTOQUE ItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                sum(OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) Quantidade
                           from OFI_ORDEM_SERVICO OOS
                          inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                             and OPS.REVENDA = OOS.REVENDA
                                                             and OPS.CONTATO = OOS.CONTATO)
                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA
                                                          and PIR.REVENDA = OPS.REVENDA
                                                          and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                          where OOS.EMPRESA = {(object) filtro.Empresa}
                            and OOS.REVENDA = {(object) filtro.Revenda}
                            and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(filtro.DataInicio.GetValueOrDefault(), this.BancoDados)}
                                                        and {CNPUtils.DataPSql(filtro.DataFim.GetValueOrDefault(), this.BancoDados)}
                            and (OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) > 0
                            and PIR.CLASS_ABC = '{classeAbc}'
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by OPS.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(sqlPecasPendentes))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = itensCurvaAbc.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
          if (curvaAbcDetalhes != null)
          {
            curvaAbcDetalhes.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            curvaAbcDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes()
            {
              ItemEstoque = pecasPendentes.ItemEstoque,
              ItemEstoquePub = pecasPendentes.ItemEstoquePub,
              DesItemEstoque = pecasPendentes.DesItemEstoque,
              Quantidade = pecasPendentes.Quantidade
            };
            itensCurvaAbc.Add(curvaAbcDetalhes);
          }
        }
      }
      // Top 10 by quantity, ties broken by description, like the reason detail report.
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes> topItens = itensCurvaAbc.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, Decimal>) (x => x.Quantidade)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, string>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, string>) (x => x.DesItemEstoque)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>(10).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
      GrauAtendimentoPeriodoCurvaABCDetalhesResult curvaAbcDetalhesResult = new GrauAtendimentoPeriodoCurvaABCDetalhesResult();
      curvaAbcDetalhesResult.Grafico = new EstruturaGrafico();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Itens de Curva ABC (Top 10)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> quantidades = new List<Decimal>();
      foreach (var curvaAbcDetalhes in topItens)
      {
        dadosGraficoModel.labels.Add(curvaAbcDetalhes.ItemEstoquePub + " - " + curvaAbcDetalhes.DesItemEstoque);
        quantidades.Add(curvaAbcDetalhes.Quantidade);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      curvaAbcDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      curvaAbcDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return curvaAbcDetalhesResult;
    }

    /// <summary>
    /// Counts the items in each mobility class for the reference month AnoMes, using
    /// RetornaSqlConsultaMobilidadeEstoque as a subquery. The pie labels and ListaIdMobilidade hold
    /// the class letters in the alphabetical order given by the SQL ORDER BY.
    /// </summary>
    public GrauAtendimentoMobilidadeEstoqueResult GrauAtendimentoMobilidadeEstoque(
      GrauAtendimentoRequest filtro)
    {
      // Needs AnoMes instead of a date range, because the mobility window is measured back from
      // the reference month.
      this.ValidaFiltros(filtro, false, true, true);
      string consultaMobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro);
      string sql = $@"select MOBI.Mobilidade,
                                   count(1) Quantidade
                              from ({consultaMobilidadeEstoque}) MOBI
                             group by MOBI.MOBILIDADE
                             order by MOBI.MOBILIDADE";
      List<RennotiaGrauAtendimentoModulo.DadosMobilidade> mobilidades = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosMobilidade>(sql);
      GrauAtendimentoMobilidadeEstoqueResult mobilidadeEstoqueResult = new GrauAtendimentoMobilidadeEstoqueResult();
      mobilidadeEstoqueResult.Grafico = new EstruturaGrafico();
      mobilidadeEstoqueResult.ListaIdMobilidade = new List<string>();
      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel();
      dadosGraficoModel.Dataset = new List<List<Decimal>>();
      dadosGraficoModel.labels = new List<string>();
      // The caption shows 9 months when CalculoMobilidadeGrauAt is 'P' and 12 otherwise, matching
      // the window length chosen in RetornaSqlConsultaMobilidadeEstoque.
      dadosGraficoModel.LabelsChave = new List<string>()
      {
        $"Mobilidade Estoque - {(this.rennotiaParametro.CalculoMobilidadeGrauAt == 'P' ? 9 : 12)} meses"
      };
      dadosGraficoModel.fill = false;
      dadosGraficoModel.TipoGrafico = "pie";
      List<Decimal> quantidades = new List<Decimal>();
      foreach (var dadosMobilidade in mobilidades)
      {
        dadosGraficoModel.labels.Add(dadosMobilidade.Mobilidade);
        quantidades.Add(dadosMobilidade.Quantidade);
        mobilidadeEstoqueResult.ListaIdMobilidade.Add(dadosMobilidade.Mobilidade);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      mobilidadeEstoqueResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      mobilidadeEstoqueResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return mobilidadeEstoqueResult;
    }

    /// <summary>
    /// The items of one mobility class, up to 10, sized by the number of months in which they sold.
    /// </summary>
    public GrauAtendimentoMobilidadeEstoqueDetalhesResult GrauAtendimentoMobilidadeEstoqueDetalhes(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, false, true, true, false, false, true);
      // Quote doubling, as for the ABC class, since the class letter goes inside a SQL literal.
      string mobilidade = filtro.MobilidadeDetalhes.Replace("'", "''");
      string consultaMobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro);
      // Top 10 items of the chosen class. SQL Server gets TOP 10 and an outer ORDER BY on the
      // description. Oracle has no TOP, so the subquery is ordered by description and ROWNUM <= 10
      // is applied in the outer WHERE, together with the class filter.
      string sql = $@"select {(this.BancoDados == "ORACLE" ? "" : "top 10")}
                                   MOBI.ItemEstoque,
                                   MOBI.ItemEstoquePub,
                                   MOBI.DesItemEstoque,
                                   MOBI.TotalFrequencia
                              from ({consultaMobilidadeEstoque}
                             {(this.BancoDados == "ORACLE" ? " order by PIE.DES_ITEM_ESTOQUE " : "")}) MOBI
                             where MOBI.MOBILIDADE = '{mobilidade}'
                             {(this.BancoDados == "ORACLE" ? " and ROWNUM <= 10 " : " order by MOBI.DesItemEstoque ")}";
      List<RennotiaGrauAtendimentoModulo.DadosMobilidadeEstoque> itensMobilidade = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosMobilidadeEstoque>(sql);
      GrauAtendimentoMobilidadeEstoqueDetalhesResult estoqueDetalhesResult = new GrauAtendimentoMobilidadeEstoqueDetalhesResult();
      estoqueDetalhesResult.Grafico = new EstruturaGrafico();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>()
        {
          "Itens Mobilidade Estoque (Top 10)"
        },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> quantidades = new List<Decimal>();
      foreach (var dadosMobilidadeEstoque in itensMobilidade)
      {
        dadosGraficoModel.labels.Add(dadosMobilidadeEstoque.ItemEstoquePub + " - " + dadosMobilidadeEstoque.DesItemEstoque);
        // TotalFrequencia, the number of months with sales in the window, sizes the slice; it is
        // an int, so it is cast to decimal for the dataset.
        quantidades.Add((Decimal) dadosMobilidadeEstoque.TotalFrequencia);
      }
      dadosGraficoModel.Dataset.Add(quantidades);
      estoqueDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      estoqueDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return estoqueDetalhesResult;
    }

    /// <summary>
    /// For each month from January of the AnoMes year through the AnoMes month, compares requested
    /// and served quantities per mobility class of the item. The result has rows A+B, A, B, C,
    /// optionally D, and N, an Acumulado column and a bar chart. The mobility class comes from the
    /// window before AnoMes and is applied unchanged to every month of the year.
    /// </summary>
    public GrauAtendimentoConceitoStarClassResult GrauAtendimentoStarClass(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, false, true, true);
      // AnoMes / 100 is the year and AnoMes % 100 the month. inicioAno starts both the queries and
      // the seed loop; fimMes, which UltimoDia derives from inicioMes, ends them.
      DateTime inicioAno = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, 1, 1);
      int? anoMes = filtro.AnoMes;
      DateTime inicioMes = new DateTime(anoMes.GetValueOrDefault() / 100, anoMes.GetValueOrDefault() % 100, 1);
      DateTime fimMes = inicioMes.UltimoDia();
      // The light variant, with no item details and no factory-item filter. Each query below joins
      // it on ItemEstoque to tag rows with a class, so rows for items missing from
      // PEC_ITEM_REVENDA for the store drop out of that inner join.
      string mobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro, true);
      List<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes> mobilidadesMes = new List<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();

      // Quoted department codes, reused in the invoice and requisition queries.
      var canalAtendimento = RetornaListaCanal(filtro);

      // Seeds zeroed buckets for each month and class, so every month has an A bucket, which the
      // output loop relies on to open a column. D is seeded only when CalculoMobilidadeGrauAt is
      // exactly 'D'.
      for (DateTime dateTime = inicioAno; dateTime <= fimMes; dateTime = dateTime.AddMonths(1))
      {
        mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "A",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "B",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "C",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
          mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
          {
            Mobilidade = "D",
            Ano = dateTime.Year,
            Mes = dateTime.Month,
            QuantidadeSolicitada = Decimal.Zero,
            QuantidadeAtendida = Decimal.Zero
          });
        mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "N",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
      }
      string expressaoAno;
      string expressaoMes;
      // Date fragments for the workshop request date; they are reassigned later for the other two
      // queries.
      if (BancoDados == "ORACLE")
      {
        expressaoAno = " EXTRACT(YEAR FROM OPS.DTA_SOLICITACAO) ";
        expressaoMes = " EXTRACT(MONTH FROM OPS.DTA_SOLICITACAO) ";
      }
      else
      {
        expressaoAno = " YEAR(OPS.DTA_SOLICITACAO) ";
        expressaoMes = " MONTH(OPS.DTA_SOLICITACAO) ";
      }
      var considerarCanal = filtro.ConsiderarCanalOficina;
      decimal qtdAtendida;
      if (considerarCanal.GetValueOrDefault(false))
      {
        // Requested and allocated workshop quantities of factory items per item and month, tagged
        // with the item's mobility class by the inner join.
        string sqlOficina = $@"select OFICINA.ItemEstoque,
                                OFICINA.Ano,
                                OFICINA.Mes,
                                OFICINA.QtdSolicitado,
                                OFICINA.QtdDisponivel,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {expressaoAno} Ano,
                                        {expressaoMes} Mes,
                                        sum(OPS.QUANTIDADE) QtdSolicitado,
                                        sum(OPS.QTD_ALOCADA) QtdDisponivel
                                   from OFI_ORDEM_SERVICO OOS
                                  inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OOS.EMPRESA
                                                                     and OPS.REVENDA = OOS.REVENDA
                                                                     and OPS.CONTATO = OOS.CONTATO)
                                  inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA
                                                                  and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)

                                  where OOS.EMPRESA = {filtro.Empresa}
                                    and OOS.REVENDA = {filtro.Revenda}
                                    and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(inicioAno, BancoDados)}
                                                                and {CNPUtils.DataPSql(fimMes, BancoDados)}
                                    and PIE.ITEM_DE_FABRICA = 'S'
                                  group by PIE.ITEM_ESTOQUE, {expressaoAno}, {expressaoMes}) OFICINA
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.itemestoque = OFICINA.ItemEstoque)
                          order by OFICINA.ItemEstoque, OFICINA.Ano, OFICINA.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosOficina dadosOficina in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosOficina>(sqlOficina))
        {
          // Served is the smaller of requested and allocated, here for every class. Example: 8
          // requested and 5 allocated give 5; 8 and 9 give 8.
          qtdAtendida = dadosOficina.QtdSolicitado - (dadosOficina.QtdSolicitado > dadosOficina.QtdDisponivel ? dadosOficina.QtdSolicitado - dadosOficina.QtdDisponivel : Decimal.Zero);
          // Bucket key is class, year and month. A class without a seeded bucket, such as D when
          // the parameter is neither 'P' nor 'D', gets an appended entry instead.
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = mobilidadesMes.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosOficina.Mobilidade && r.Ano == dadosOficina.Ano && r.Mes == dadosOficina.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            starClassMes.QuantidadeSolicitada += dadosOficina.QtdSolicitado;
            starClassMes.QuantidadeAtendida += qtdAtendida;
          }
          else
          {
            mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
            {
              Mobilidade = dadosOficina.Mobilidade,
              Ano = dadosOficina.Ano,
              Mes = dadosOficina.Mes,
              QuantidadeSolicitada = dadosOficina.QtdSolicitado,
              QuantidadeAtendida = qtdAtendida
            });
          }
        }
      }
      considerarCanal = filtro.ConsiderarCanalBalcao;
      if (considerarCanal.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        // The year and month fragments are reassigned to the invoice date before this SQL is
        // built; the order matters because the same variables served the workshop query.
        if (BancoDados == "ORACLE")
        {
          expressaoAno = " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) ";
          expressaoMes = " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) ";
        }
        else
        {
          expressaoAno = " YEAR(FMC.DTA_DOCUMENTO) ";
          expressaoMes = " MONTH(FMC.DTA_DOCUMENTO) ";
        }
        // Invoiced factory items per item and month, from finalized sale invoices in the enabled
        // channels. Contacts are left out when they have pending parts (TIPO_PROVIDENCIA other
        // than '9', ORIGEM 'P') whose order has items with SITUACAO not 3 or 9, as the NOT IN
        // subquery states.
        string sqlBalcao = $@"select BALCAO.ItemEstoque,
                                BALCAO.Ano,
                                BALCAO.Mes,
                                BALCAO.QtdAtendida,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {expressaoAno} Ano,
                                        {expressaoMes} Mes,
                                        sum(FMI.QUANTIDADE) QtdAtendida
                                   from FAT_MOVIMENTO_CAPA FMC
                                  inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                  inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA  
                                                                    and FMC.REVENDA = FMI.REVENDA
                                                                    and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                    and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                    and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                    and FMC.CONTADOR = FMI.CONTADOR)
                                  inner join CAC_CONTATO CC on (CC.EMPRESA = FMC.EMPRESA 
                                                            and CC.REVENDA = FMC.REVENDA 
                                                            and CC.CONTATO = FMC.CONTATO)
                                  inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                                 and GD.REVENDA = CC.REVENDA
                                                                 and GD.DEPARTAMENTO  = CC.DEPARTAMENTO)
                                  inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = FMI.EMPRESA
                                                                  and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                                  where FMC.EMPRESA = {filtro.Empresa}
                                    and FMC.REVENDA = {filtro.Revenda}
                                    and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(inicioAno, BancoDados)}
                                                              and {CNPUtils.DataPSql(fimMes, BancoDados)}
                                    and FMC.STATUS = 'F' 
                                    and FTT.TIPO = 'S'
                                    and FTT.SUBTIPO_TRANSACAO = 'N'
                                    and PIE.ITEM_DE_FABRICA = 'S'
                                    and CC.ORIGEM = 'P'
                                    and GD.IDENTIFICACAO in ({string.Join<string>(',', canalAtendimento)})
                                    and CC.CONTATO not in (select distinct(OPP.CONTATO) 
                                                             from OFI_PECA_PENDENTE OPP
                                                            inner join CAC_CONTATO CC2 on (CC2.EMPRESA = OPP.EMPRESA 
                                                                                       and CC2.REVENDA = OPP.REVENDA 
                                                                                       and CC2.CONTATO = OPP.CONTATO)
                                                            where OPP.TIPO_PROVIDENCIA != '9'
                                                              and OPP.EMPRESA = {filtro.Empresa}
                                                              and OPP.REVENDA = {filtro.Revenda}
                                                              and OPP.CONTATO = cc2.CONTATO
                                                              and CC2.ORIGEM = 'P'
                                                              and exists (select count(PIP.ITEM_ESTOQUE) 
                                                                            from PEC_ITEM_PEDIDO PIP 
                                                                           where OPP.EMPRESA = PIP.EMPRESA
                                                                             and OPP.REVENDA = PIP.REVENDA
                                                                             and OPP.PEDIDO = PIP.PEDIDO
                                                                             and PIP.SITUACAO NOT IN (3,9 )
                                                                          having count(*) > 0))    
                                  group by PIE.ITEM_ESTOQUE, {expressaoAno}, {expressaoMes}) BALCAO
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.ItemEstoque = BALCAO.ItemEstoque)
                          order by BALCAO.ItemEstoque, BALCAO.Ano, BALCAO.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(sqlBalcao))
        {
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = mobilidadesMes.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosBalcao.Mobilidade && r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            // Invoiced quantity counts on both sides, as in the period report, so only the
            // requisitions below lower the rate.
            starClassMes.QuantidadeSolicitada += dadosBalcao.QtdAtendida;
            starClassMes.QuantidadeAtendida += dadosBalcao.QtdAtendida;
          }
          else
          {
            mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
            {
              Mobilidade = dadosBalcao.Mobilidade,
              Ano = dadosBalcao.Ano,
              Mes = dadosBalcao.Mes,
              QuantidadeSolicitada = dadosBalcao.QtdAtendida,
              QuantidadeAtendida = dadosBalcao.QtdAtendida
            });
          }
        }
        // Fragments switched to the pending-part inclusion date for the requisition query.
        if (BancoDados == "ORACLE")
        {
          expressaoAno = " EXTRACT(YEAR FROM OPP.DTA_INCLUSAO) ";
          expressaoMes = " EXTRACT(MONTH FROM OPP.DTA_INCLUSAO) ";
        }
        else
        {
          expressaoAno = " YEAR(OPP.DTA_INCLUSAO) ";
          expressaoMes = " MONTH(OPP.DTA_INCLUSAO) ";
        }
        // Pending requisitions per item and month, kept when their order has items with SITUACAO
        // not 3 or 9, or when they have no order at all.
        string sqlRequisicoes = $@"select REQUI.ItemEstoque,
                                REQUI.Ano,
                                REQUI.Mes,
                                REQUI.QtdRequisitado,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {expressaoAno} Ano,
                                        {expressaoMes} Mes,
                                        sum(OPP.QUANTIDADE) QtdRequisitado
                                   from OFI_PECA_PENDENTE OPP
                                  inner join CAC_CONTATO CC on (CC.EMPRESA = OPP.EMPRESA
                                                            and CC.REVENDA = OPP.REVENDA
                                                            and CC.CONTATO = OPP.CONTATO)
                                  inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                                 and GD.REVENDA = CC.REVENDA
                                                                 and GD.DEPARTAMENTO = CC.DEPARTAMENTO)
                                  inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPP.EMPRESA
                                                                  and PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)                                 
                                  where OPP.EMPRESA = {filtro.Empresa}
                                    and OPP.REVENDA = {filtro.Revenda}
                                    and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(inicioAno, BancoDados)}
                                                             and {CNPUtils.DataPSql(fimMes, BancoDados)}
                                    and OPP.TIPO_PROVIDENCIA != '9'
                                    and CC.ORIGEM = 'P'
                                    and GD.IDENTIFICACAO in ({string.Join<string>(',', canalAtendimento)})
                                    and PIE.ITEM_DE_FABRICA = 'S'
                                    and (exists(select count(PIP.ITEM_ESTOQUE) 
                                                  from PEC_ITEM_PEDIDO PIP 
                                                 where OPP.EMPRESA = PIP.EMPRESA
                                                   and OPP.REVENDA = PIP.REVENDA
                                                   and OPP.PEDIDO = PIP.PEDIDO
                                                   and PIP.SITUACAO NOT IN (3,9)
                                                having count(*) > 0) 
                                             or OPP.PEDIDO is null)
                                  group by PIE.ITEM_ESTOQUE, {expressaoAno}, {expressaoMes}) REQUI
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.ItemEstoque = REQUI.ItemEstoque)
                          order by REQUI.ItemEstoque, REQUI.Ano, REQUI.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(sqlRequisicoes))
        {
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = mobilidadesMes.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosBalcao.Mobilidade && r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            // Requisitions raise only the requested side. Example: 100 invoiced plus 25 pending
            // give 100 served of 125 requested, 80.00%.
            starClassMes.QuantidadeSolicitada += dadosBalcao.QtdRequisitado;
          }
          else
          {
            mobilidadesMes.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
            {
              Mobilidade = dadosBalcao.Mobilidade,
              Ano = dadosBalcao.Ano,
              Mes = dadosBalcao.Mes,
              QuantidadeSolicitada = dadosBalcao.QtdRequisitado,
              QuantidadeAtendida = Decimal.Zero
            });
          }
        }
      }
      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel();
      dadosGraficoModel.Dataset = new List<List<Decimal>>();
      dadosGraficoModel.labels = new List<string>();
      dadosGraficoModel.LabelsChave = new List<string>();
      GrauAtendimentoConceitoStarClassResult conceitoStarClassResult = new GrauAtendimentoConceitoStarClassResult();
      conceitoStarClassResult.Tabela = new EstruturaTabelaStarClass();
      conceitoStarClassResult.Grafico = new EstruturaGrafico();
      conceitoStarClassResult.Tabela.TituloColunas = new List<EstruturaColunaStarClass>();
      conceitoStarClassResult.Tabela.TituloLinhas = new List<string>();
      conceitoStarClassResult.Tabela.DadosTabela = new List<List<Decimal>>();

      // Ordering by year, month and class string puts A, B, C, D, N in that order within each
      // month. The loop below depends on A coming just before B in the same month to build A+B.
      var mobilidadesOrdenadas = mobilidadesMes.OrderBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>) (x => x.Ano)).ThenBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>) (x => x.Mes)).ThenBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, string>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, string>) (x => x.Mobilidade)).ToList<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
      // Each linha list receives three values per month (requested, served, %) and three more for
      // Acumulado; the grafico lists receive only the percentages.
      List<Decimal> linhaAB = new List<Decimal>();
      List<Decimal> linhaC = new List<Decimal>();
      List<Decimal> linhaA = new List<Decimal>();
      List<Decimal> linhaB = new List<Decimal>();
      List<Decimal> graficoA = new List<Decimal>();
      List<Decimal> graficoB = new List<Decimal>();
      List<Decimal> graficoAB = new List<Decimal>();
      List<Decimal> graficoC = new List<Decimal>();
      List<Decimal> graficoD = new List<Decimal>();
      List<Decimal> linhaD = new List<Decimal>();
      List<Decimal> linhaN = new List<Decimal>();
      List<Decimal> graficoN = new List<Decimal>();
      Decimal totalSolicitadaAB = new Decimal();
      Decimal totalAtendidaAB = new Decimal();
      Decimal totalSolicitadaN = new Decimal();
      Decimal totalAtendidaN = new Decimal();
      Decimal totalSolicitadaA = new Decimal();
      Decimal totalAtendidaA = new Decimal();
      Decimal totalSolicitadaB = new Decimal();
      Decimal totalAtendidaB = new Decimal();
      Decimal totalSolicitadaC = new Decimal();
      Decimal totalAtendidaC = new Decimal();
      Decimal totalSolicitadaD = new Decimal();
      Decimal totalAtendidaD = new Decimal();
      Decimal percentualA = new Decimal();
      Decimal percentualAB = new Decimal();
      Decimal percentualB = new Decimal();
      // Hold the current month's A quantities until that month's B bucket arrives.
      Decimal solicitadaAMes = new Decimal();
      Decimal atendidaAMes = new Decimal();
      Decimal percentualC = new Decimal();
      Decimal percentualD = new Decimal();
      Decimal percentualN = new Decimal();
      foreach (RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes mobilidadeStarClassMes in mobilidadesOrdenadas)
      {
        if (mobilidadeStarClassMes.Mobilidade == "A")
        {
          totalSolicitadaAB += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaAB += mobilidadeStarClassMes.QuantidadeAtendida;
          totalSolicitadaA += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaA += mobilidadeStarClassMes.QuantidadeAtendida;
          percentualA = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          linhaA.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaA.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          linhaA.Add(percentualA);
          graficoA.Add(percentualA);
          solicitadaAMes = mobilidadeStarClassMes.QuantidadeSolicitada;
          atendidaAMes = mobilidadeStarClassMes.QuantidadeAtendida;
          // The A bucket opens each month's column and chart label, so there is exactly one column
          // per seeded month.
          conceitoStarClassResult.Tabela.TituloColunas.Add(new EstruturaColunaStarClass()
          {
            Titulo = this.Meses[mobilidadeStarClassMes.Mes - 1] + "/" + mobilidadeStarClassMes.Ano.ToString().Substring(2, 2),
            SubTitulo = new List<string>()
            {
              "Solicitada",
              "Atendida",
              "%"
            }
          });
          dadosGraficoModel.labels.Add(this.Meses[mobilidadeStarClassMes.Mes - 1] + "/" + mobilidadeStarClassMes.Ano.ToString().Substring(2, 2));
        }
        else if (mobilidadeStarClassMes.Mobilidade == "B")
        {
          totalSolicitadaAB += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaAB += mobilidadeStarClassMes.QuantidadeAtendida;
          totalSolicitadaB += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaB += mobilidadeStarClassMes.QuantidadeAtendida;
          // A+B pools quantities instead of averaging percentages. A at 40 of 50 and B at 24 of 30
          // give 64 of 80, 80.00%.
          percentualAB = solicitadaAMes + mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round((atendidaAMes + mobilidadeStarClassMes.QuantidadeAtendida) * 100M / (solicitadaAMes + mobilidadeStarClassMes.QuantidadeSolicitada), 2);
          percentualB = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          linhaB.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaB.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          linhaB.Add(percentualB);
          graficoB.Add(percentualB);
          linhaAB.Add(solicitadaAMes + mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaAB.Add(atendidaAMes + mobilidadeStarClassMes.QuantidadeAtendida);
          linhaAB.Add(percentualAB);
          graficoAB.Add(percentualAB);
          // Cleared after use, so a B bucket that comes without an A in its month does not reuse
          // values from an earlier month.
          solicitadaAMes = new Decimal();
          atendidaAMes = new Decimal();
        }
        else if (mobilidadeStarClassMes.Mobilidade == "C")
        {
          totalSolicitadaC += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaC += mobilidadeStarClassMes.QuantidadeAtendida;
          percentualC = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          linhaC.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaC.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          linhaC.Add(percentualC);
          graficoC.Add(percentualC);
        }
        else if (mobilidadeStarClassMes.Mobilidade == "D")
        {
          totalSolicitadaD += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaD += mobilidadeStarClassMes.QuantidadeAtendida;
          percentualD = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          linhaD.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaD.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          linhaD.Add(percentualD);
          graficoD.Add(percentualD);
        }
        else if (mobilidadeStarClassMes.Mobilidade == "N")
        {
          totalSolicitadaN += mobilidadeStarClassMes.QuantidadeSolicitada;
          totalAtendidaN += mobilidadeStarClassMes.QuantidadeAtendida;
          percentualN = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          linhaN.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          linhaN.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          linhaN.Add(percentualN);
          graficoN.Add(percentualN);
        }
      }
      // Row titles must match the order in which rows are added to DadosTabela below: A+B, A, B,
      // C, D only under 'D', then N.
      conceitoStarClassResult.Tabela.TituloLinhas.Add("A+B");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("A");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("B");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("C");
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
        conceitoStarClassResult.Tabela.TituloLinhas.Add("D");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("N");
      dadosGraficoModel.TipoGrafico = "bar";
      // Chart series names reuse the row titles, so the datasets must be added in the same order
      // as the rows.
      dadosGraficoModel.LabelsChave.AddRange((IEnumerable<string>) conceitoStarClassResult.Tabela.TituloLinhas);
      dadosGraficoModel.fill = true;
      conceitoStarClassResult.Tabela.TituloColunas.Add(new EstruturaColunaStarClass()
      {
        Titulo = "Acumulado",
        SubTitulo = new List<string>()
        {
          "Solicitada",
          "Atendida",
          "%"
        }
      });
      dadosGraficoModel.labels.Add("Acumulado");
      // Acumulado rates divide the summed served quantity by the summed requested quantity for the
      // whole span, with 0 when nothing was requested.
      Decimal percentualAcumuladoAB = totalSolicitadaAB == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaAB * 100M / totalSolicitadaAB, 2);
      Decimal percentualAcumuladoA = totalSolicitadaA == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaA * 100M / totalSolicitadaA, 2);
      Decimal percentualAcumuladoB = totalSolicitadaB == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaB * 100M / totalSolicitadaB, 2);
      Decimal percentualAcumuladoC = totalSolicitadaC == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaC * 100M / totalSolicitadaC, 2);
      Decimal percentualAcumuladoD = totalSolicitadaD == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaD * 100M / totalSolicitadaD, 2);
      Decimal percentualAcumuladoN = totalSolicitadaN == Decimal.Zero ? Decimal.Zero : Math.Round(totalAtendidaN * 100M / totalSolicitadaN, 2);
      linhaAB.Add(totalSolicitadaAB);
      linhaAB.Add(totalAtendidaAB);
      linhaAB.Add(percentualAcumuladoAB);
      linhaA.Add(totalSolicitadaA);
      linhaA.Add(totalAtendidaA);
      linhaA.Add(percentualAcumuladoA);
      linhaB.Add(totalSolicitadaB);
      linhaB.Add(totalAtendidaB);
      linhaB.Add(percentualAcumuladoB);
      linhaC.Add(totalSolicitadaC);
      linhaC.Add(totalAtendidaC);
      linhaC.Add(percentualAcumuladoC);
      linhaD.Add(totalSolicitadaD);
      linhaD.Add(totalAtendidaD);
      linhaD.Add(percentualAcumuladoD);
      linhaN.Add(totalSolicitadaN);
      linhaN.Add(totalAtendidaN);
      linhaN.Add(percentualAcumuladoN);
      graficoAB.Add(percentualAcumuladoAB);
      graficoA.Add(percentualAcumuladoA);
      graficoB.Add(percentualAcumuladoB);
      graficoC.Add(percentualAcumuladoC);
      graficoD.Add(percentualAcumuladoD);
      graficoN.Add(percentualAcumuladoN);
      // Rows and datasets are added in title order. D goes in only under 'D', and N always last,
      // so titles, rows and series stay aligned.
      conceitoStarClassResult.Tabela.DadosTabela.Add(linhaAB);
      conceitoStarClassResult.Tabela.DadosTabela.Add(linhaA);
      conceitoStarClassResult.Tabela.DadosTabela.Add(linhaB);
      conceitoStarClassResult.Tabela.DadosTabela.Add(linhaC);
      dadosGraficoModel.Dataset.Add(graficoAB);
      dadosGraficoModel.Dataset.Add(graficoA);
      dadosGraficoModel.Dataset.Add(graficoB);
      dadosGraficoModel.Dataset.Add(graficoC);
      // linhaD and graficoD are always filled, but they enter the output only when the parameter
      // is 'D', matching the conditional D title.
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
      {
        conceitoStarClassResult.Tabela.DadosTabela.Add(linhaD);
        dadosGraficoModel.Dataset.Add(graficoD);
      }
      conceitoStarClassResult.Tabela.DadosTabela.Add(linhaN);
      dadosGraficoModel.Dataset.Add(graficoN);
      conceitoStarClassResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      conceitoStarClassResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return conceitoStarClassResult;
    }

    /// <summary>
    /// Builds a SELECT without ORDER BY that classifies every item of the store by the number of
    /// distinct months it sold in during the window before AnoMes. With apenasMobilidade it returns
    /// only ItemEstoque and Mobilidade for all items; otherwise it adds public code, description
    /// and TotalFrequencia and keeps factory items only. Callers wrap the text as a subquery.
    /// </summary>
    private string RetornaSqlConsultaMobilidadeEstoque(GrauAtendimentoRequest filtro, bool apenasMobilidade = false)
    {
      int mesesMobilidade;
      string expressaoMobilidade;
      // Scale 'P' spans 9 months: 7 or more sale months give A, 4 to 6 give B, 1 to 3 give C, none
      // gives N. Otherwise 12 months: 10 or more give A, 7 to 9 B, 4 to 6 C, 1 to 3 D, none N.
      // Example on the 12-month scale: sales in 8 of the months give B.
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'P')
      {
        mesesMobilidade = 9;
        // Counting NOTA.ITEM_ESTOQUE counts only matched rows, so an item with no sales, whose
        // left-joined columns are null, counts 0 and falls into N.
        expressaoMobilidade = "case\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 7 then 'A'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 4 then 'B'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 1 then 'C'\n                                      else 'N'\n                                    end Mobilidade";
      }
      else
      {
        mesesMobilidade = 12;
        expressaoMobilidade = "case\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 10 then 'A'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 7 then 'B'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 4 then 'C'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 1 then 'D'\n                                      else 'N'\n                                    end Mobilidade";
      }
      // The window starts mesesMobilidade months before the first day of the AnoMes month and ends
      // the day before it, so the reference month itself is excluded. With AnoMes at month 10 on
      // the 12-month scale, it covers month 10 of the previous year through month 9.
      DateTime mesReferencia = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, filtro.AnoMes.GetValueOrDefault() % 100, 1);
      DateTime inicioPeriodo = mesReferencia.AddMonths(-mesesMobilidade);
      DateTime fimPeriodo = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, filtro.AnoMes.GetValueOrDefault() % 100, 1);
      fimPeriodo = fimPeriodo.AddDays(-1.0);
      List<string> canais = this.RetornaListaCanal(filtro);
      string expressaoAno;
      string expressaoMes;
      if (this.BancoDados == "ORACLE")
      {
        expressaoAno = " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) ";
        expressaoMes = " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) ";
      }
      else
      {
        expressaoAno = " YEAR(FMC.DTA_DOCUMENTO) ";
        expressaoMes = " MONTH(FMC.DTA_DOCUMENTO) ";
      }
      // The detailed variant joins PEC_ITEM_ESTOQUE for code and description; the light one stays
      // on PEC_ITEM_REVENDA alone.
      string selecao = !apenasMobilidade ? $@"select PIR.ITEM_ESTOQUE ItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                {expressaoMobilidade},
                                count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) TotalFrequencia
                           from PEC_ITEM_REVENDA PIR
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)" : $@"select PIR.ITEM_ESTOQUE ItemEstoque,
                                {expressaoMobilidade}
                           from PEC_ITEM_REVENDA PIR";
      // NOTA yields one row per item per year and month with any sale invoice: STATUS 'F', TIPO
      // 'S', contact ORIGEM 'P' or 'O', and department in the enabled channels. Because of that
      // grouping, counting its rows per item gives the number of distinct months with sales, not
      // the quantity sold. The left join keeps items that never sold.
      string consulta = selecao + $@"        left JOIN (select FMI.EMPRESA,
                                                FMI.REVENDA,
                                                FMI.ITEM_ESTOQUE
                                           from FAT_MOVIMENTO_CAPA FMC
                                          inner join FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA
                                                                            and FMC.REVENDA = FMI.REVENDA
                                                                            and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                            and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                            and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                            and FMC.CONTADOR = FMI.CONTADOR)
                                          inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                                          inner join CAC_CONTATO CC on (CC.EMPRESA = FMC.EMPRESA 
                                                                    and CC.REVENDA = FMC.REVENDA 
                                                                    and CC.CONTATO = FMC.CONTATO)
                                          inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = CC.EMPRESA
                                                                         and GD.REVENDA = CC.REVENDA
                                                                         and GD.DEPARTAMENTO  = CC.DEPARTAMENTO)
                                          where FMC.DTA_DOCUMENTO between {(object) CNPUtils.DataPSql(inicioPeriodo, this.BancoDados)}
                                                                      and {(object) CNPUtils.DataPSql(fimPeriodo, this.BancoDados)}
                                            and FMC.STATUS = 'F' 
                                            and FTT.TIPO = 'S'
                                            and CC.ORIGEM IN ('P','O')
                                            and GD.IDENTIFICACAO in ({(object) string.Join<string>(',', (IEnumerable<string>) canais)})
                                          group by FMI.EMPRESA,
                                                   FMI.REVENDA,
                                                   {expressaoAno},
                                                   {expressaoMes},
                                                   FMI.ITEM_ESTOQUE) NOTA on (NOTA.EMPRESA = PIR.EMPRESA
                                                                          and NOTA.REVENDA = PIR.REVENDA
                                                                          and NOTA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {(object) filtro.Empresa}
                               and PIR.REVENDA = {(object) filtro.Revenda}";
      // The GROUP BY must list every non-aggregated selected column, so the detailed variant also
      // groups by public code and description, and it adds the factory-item condition to the
      // WHERE.
      if (apenasMobilidade)
        consulta += "   group by PIR.ITEM_ESTOQUE";
      else
        consulta += "     and PIE.ITEM_DE_FABRICA = 'S'\n                             group by PIR.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
      return consulta;
    }

    /// <summary>
    /// Returns the enabled channels as quoted SQL literals, 'B', 'T' and 'O', ready for string.Join
    /// into an IN list. With no channel enabled the list is empty and the IN list would be blank;
    /// validaCanal rejects that case before any query is built.
    /// </summary>
    private List<string> RetornaListaCanal(GrauAtendimentoRequest filtro)
    {
      List<string> canalAtendimento = new List<string>();
      if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false))
        canalAtendimento.Add("'B'");
      if (filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
        canalAtendimento.Add("'T'");
      if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
        canalAtendimento.Add("'O'");
      return canalAtendimento;
    }

    /// <summary>
    /// Collects every problem first, so the user sees all messages at once, then passes them to
    /// RaiseBeltaroException with HttpStatusCode.PreconditionFailed (412). Empresa/Revenda and the
    /// parameter record are checked on every call; the flags turn on the other checks.
    /// </summary>
    private void ValidaFiltros(
      GrauAtendimentoRequest filtros,
      bool validaPeriodo = false,
      bool validaAnoMes = false,
      bool validaCanal = false,
      bool validaMotivoVendaPerdida = false,
      bool validaClasseABC = false,
      bool validaMobilidade = false)
    {
      ExceptionList exceptionList = new ExceptionList();
      // Zero stands for not informed.
      if (filtros.Empresa == 0 || filtros.Revenda == 0)
        exceptionList.AddMessage("Empresa/Revenda deve ser informada");
      if (validaPeriodo)
      {
        // Both dates must be present, and DataInicio must not be after DataFim; equal dates are
        // accepted.
        if (!filtros.DataInicio.HasValue || !filtros.DataFim.HasValue)
          exceptionList.AddMessage("Data Inicio/Fim devem ser informada");
        else if (filtros.DataInicio.Value > filtros.DataFim.Value)
          exceptionList.AddMessage("Data Inicio não pode ser maior que a Data Fim");
      }
      if (validaAnoMes)
      {
        int? anoMes = filtros.AnoMes;
        if (anoMes.GetValueOrDefault() == 0)
        {
          exceptionList.AddMessage("Ano-Mes de referencia deve ser informado");
        }
        else
        {
          // Only the month part is range-checked. A value ending in 13 is rejected, while the year
          // part is not checked.
          int mes = anoMes.GetValueOrDefault() % 100;
          if (mes < 1 || mes > 12)
            exceptionList.AddMessage("Ano-Mes de referencia invalido");
        }
      }
      // The six motive lists must be non-empty, because the reports split and parse them or paste
      // them into SQL. Only emptiness is checked here, not the format.
      if (this.rennotiaParametro == null)
      {
        exceptionList.AddMessage("Não existe parametrização para essa Empresa/Revenda. Menu Fabrica > Parametros");
      }
      else
      {
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpEstoqInexistenteGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Estoque Inexistente");
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpEstoqInsuficienteGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Estoque Insuficiente");
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpBoFabricaGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Back Order Fabrica");
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpPrecoSuperiorGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Preço Superior");
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpRestricaoCreditoGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Restrição de Crédito");
        if (string.IsNullOrEmpty(this.rennotiaParametro.VpCotacaoGrauAt))
          exceptionList.AddMessage("É necessário informar motivo de Venda Perdida para Cotação");
      }
      if (validaCanal)
      {
        // Each channel flag must be present, true or false, and at least one must be true, which
        // keeps every IN list built from RetornaListaCanal non-empty.
        if (!filtros.ConsiderarCanalBalcao.HasValue)
          exceptionList.AddMessage("Opção 'Canal de Atendimento - Balcao' deve ser informada.");
        if (!filtros.ConsiderarCanalTelepeca.HasValue)
          exceptionList.AddMessage("Opção 'Canal de Atendimento - Telepeça' deve ser informada.");
        if (!filtros.ConsiderarCanalOficina.HasValue)
          exceptionList.AddMessage("Opção 'Canal de Atendimento - Oficina' deve ser informada.");
        if (!filtros.ConsiderarCanalBalcao.GetValueOrDefault(false) && !filtros.ConsiderarCanalTelepeca.GetValueOrDefault(false) && !filtros.ConsiderarCanalOficina.GetValueOrDefault(false))
          exceptionList.AddMessage("Opção 'Canal de Atendimento' deve ser informada (Balcao, Telepeça ou Oficina).");
      }
      if (validaMotivoVendaPerdida)
      {
        int? motivoVendaPerdida = filtros.MotivoVendaPerdidaDetalhes;
        // Null and 0 both count as missing, so no slice code can be 0.
        if (motivoVendaPerdida.GetValueOrDefault() == 0)
          exceptionList.AddMessage("É necessário informar um motivo de Venda Perdida.");
      }
      // Empty strings fail as well as null, so the defaults from RetornaFiltroPadrao are rejected.
      if (validaClasseABC && string.IsNullOrEmpty(filtros.ClasseABCDetalhes))
        exceptionList.AddMessage("É necessário informar uma Classe ABC.");
      if (validaMobilidade && string.IsNullOrEmpty(filtros.MobilidadeDetalhes))
        exceptionList.AddMessage("É necessário informar uma Mobilidade.");
      exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
    }

    /// <summary>
    /// Row shape for the workshop queries; its property names match the column aliases. The period
    /// query fills ClassAbc, the StarClass query fills Mobilidade, and both fill Ano, Mes and the
    /// two quantities.
    /// </summary>
    private class DadosOficina
    {
      public string ClassAbc { get; set; }

      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal QtdSolicitado { get; set; }

      public Decimal QtdDisponivel { get; set; }

      public string Mobilidade { get; set; }
    }

    /// <summary>
    /// Shared row shape. The period invoice query fills IdentificacaoDepartamento and
    /// QtdSolicitado. The StarClass invoice query fills QtdAtendida, and the requisition query
    /// fills QtdRequisitado; both of these also fill Mobilidade.
    /// </summary>
    private class DadosBalcao
    {
      public string IdentificacaoDepartamento { get; set; }

      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal QtdAtendida { get; set; }

      public Decimal QtdSolicitado { get; set; }

      public Decimal QtdRequisitado { get; set; }

      public string Mobilidade { get; set; }
    }

    /// <summary>
    /// Shared by every lost-sale query; each one fills only the columns it selects (department and
    /// month, motive and description, class, or item fields) and leaves the rest at their defaults.
    /// </summary>
    private class DadosVendaPerdida
    {
      public string IdentificacaoDepartamento { get; set; }

      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal Quantidade { get; set; }

      public int ItemEstoque { get; set; }

      public int Motivo { get; set; }

      public string ClassAbc { get; set; }

      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public string DesMotivo { get; set; }
    }

    /// <summary>
    /// Pending-part rows: Motivo (1 or 2) in the reason report, ClassAbc in the class report, item
    /// fields in the detail reports, and Quantidade in all of them.
    /// </summary>
    private class DadosPecasPendentes
    {
      public int ItemEstoque { get; set; }

      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public int Motivo { get; set; }

      public string ClassAbc { get; set; }

      public Decimal Quantidade { get; set; }
    }

    /// <summary>
    /// Per-month accumulator of the period report. For each channel, Disponivel is the served side
    /// and Solicitado the requested side, and the monthly rate is Disponivel / Solicitado.
    /// </summary>
    private class DadosAtendimentoMes
    {
      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal TotalDisponivelOficina { get; set; }

      public Decimal TotalSolicitadoOficina { get; set; }

      public Decimal TotalDisponivelBalcao { get; set; }

      public Decimal TotalSolicitadoBalcao { get; set; }

      public Decimal TotalDisponivelTelePecas { get; set; }

      public Decimal TotalSolicitadoTelePecas { get; set; }
    }

    /// <summary>
    /// One pie slice of the reason report. MotivoVendaPerdida is the merged code: 1 to 8, or 90000
    /// plus a raw motive.
    /// </summary>
    private class DadosAtendimentoMotivoVendaPerdida
    {
      public int MotivoVendaPerdida { get; set; }

      public string DesMotivoVendaPerdida { get; set; }

      public Decimal Quantidade { get; set; }
    }

    private class DadosAtendimentoMotivoVendaPerdidaDetalhes
    {
      public int ItemEstoque { get; set; }

      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public Decimal Quantidade { get; set; }
    }

    /// <summary>
    /// One slice of the ABC pie; ClassAbc is also returned as the id for the detail call.
    /// </summary>
    private class DadosAtendimentoCurvaABC
    {
      public string ClassAbc { get; set; }

      public Decimal Quantidade { get; set; }
    }

    private class DadosAtendimentoCurvaABCDetalhes
    {
      public int ItemEstoque { get; set; }

      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public Decimal Quantidade { get; set; }
    }

    /// <summary>
    /// Mobility class letter and the number of items in it, from count(1).
    /// </summary>
    private class DadosMobilidade
    {
      public string Mobilidade { get; set; }

      public Decimal Quantidade { get; set; }
    }

    /// <summary>
    /// TotalFrequencia is the number of months with sales in the window; it is an int because it
    /// comes from a count.
    /// </summary>
    private class DadosMobilidadeEstoque
    {
      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public int TotalFrequencia { get; set; }
    }

    /// <summary>
    /// Bucket keyed by mobility class, year and month. With the queries shown, QuantidadeAtendida
    /// never exceeds QuantidadeSolicitada, so the percentages stay within 0 to 100.
    /// </summary>
    private class DadosMobilidadeStarClassMes
    {
      public string Mobilidade { get; set; }

      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal QuantidadeSolicitada { get; set; }

      public Decimal QuantidadeAtendida { get; set; }
    }
  }
}

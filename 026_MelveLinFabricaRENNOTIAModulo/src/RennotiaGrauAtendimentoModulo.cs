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
  public class RennotiaGrauAtendimentoModulo : BaseModulo
  {
    private readonly string BancoDados;

    private readonly RENNOTIAParametroModulo RENNOTIAParametroModulo;

    private readonly FuncoesDashboard FuncoesDashboard;

    private readonly RennotiaParametroModel rennotiaParametro;

    private readonly List<string> Meses;

    public RennotiaGrauAtendimentoModulo(int Empresa, int Revenda)
    {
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
      this.rennotiaParametro = this.RENNOTIAParametroModulo.ObterRegistroRennotiaParametro(new RennotiaParametroBaseModel()
      {
        Empresa = Empresa,
        Revenda = Revenda
      });
    }

    public RennotiaGrauAtendimentoModulo()
    {
    }

    public bool ExibirGrauAtendimento(int Empresa, int Revenda)
    {
      GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda);
      if (!(gerRevendaModulo.Marca == "RENNOTIA" & gerRevendaModulo.TipoMarca == "C"))
        return false;
      new RennotiaGrauAtendimentoModulo(Empresa, Revenda);
      return true;
    }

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

    public GrauAtendimentoPeriodoResult GrauAtendimentoPeriodo(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true);
      string str1 = "";
      string str2 = "";
      if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false))
      {
        str2 = "Balcão";
        str1 = " e ";
      }
      if (filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        str2 = str2 + str1 + "Tele Peças";
        str1 = " e ";
      }
      if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
        str2 = str2 + str1 + "Oficina";
      if (this.RetornaListaCanal(filtro).Count == 3)
        str2 = "Todos Canais";
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes> source = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
      for (DateTime dateTime = filtro.DataInicio.GetValueOrDefault(); dateTime <= filtro.DataFim.GetValueOrDefault(); dateTime = dateTime.AddMonths(1))
        source.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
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
      string str4 = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM OPS.DTA_SOLICITACAO) " : " YEAR(OPS.DTA_SOLICITACAO) ";
      string str5 = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM OPS.DTA_SOLICITACAO) " : " MONTH(OPS.DTA_SOLICITACAO) ";
      if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
      {
        string str6 = $@"select PIR.CLASS_ABC ClassAbc,
                                {str4} Ano,
                                {str5} Mes,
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
                          group by PIR.CLASS_ABC, {str4}, {str5}
                          order by PIR.CLASS_ABC, {str4}, {str5}";
        foreach (RennotiaGrauAtendimentoModulo.DadosOficina dadosOficina in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosOficina>(str6))
        {
          decimal num3 = !dadosOficina.ClassAbc.Match("A|B", RegexOptions.IgnoreCase).Success ? dadosOficina.QtdSolicitado : dadosOficina.QtdSolicitado - (dadosOficina.QtdSolicitado <= dadosOficina.QtdDisponivel ? Decimal.Zero : dadosOficina.QtdSolicitado - dadosOficina.QtdDisponivel);
          decimal qtdSolicitado = dadosOficina.QtdSolicitado;
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosOficina.Ano && r.Mes == dadosOficina.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalDisponivelOficina += num3;
            dadosAtendimentoMes.TotalSolicitadoOficina += qtdSolicitado;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosOficina.Ano,
              Mes = dadosOficina.Mes,
              TotalDisponivelBalcao = Decimal.Zero,
              TotalSolicitadoBalcao = Decimal.Zero,
              TotalDisponivelTelePecas = Decimal.Zero,
              TotalSolicitadoTelePecas = Decimal.Zero,
              TotalDisponivelOficina = num3,
              TotalSolicitadoOficina = qtdSolicitado
            });
          }
        }
      }
      if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string str7 = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) " : " YEAR(FMC.DTA_DOCUMENTO) ";
        string str8 = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) " : " MONTH(FMC.DTA_DOCUMENTO) ";
        string str9 = $@"select GD.IDENTIFICACAO IdentificacaoDepartamento,
                                {str7} Ano,
                                {str8} Mes,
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
                          group by GD.IDENTIFICACAO, {str7}, {str8}
                          order by GD.IDENTIFICACAO, {str7}, {str8}";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(str9))
        {
          decimal num1 = new decimal();
          decimal num2 = new decimal();
          decimal num3 = new decimal();
          decimal num4 = new decimal();
          if (dadosBalcao.IdentificacaoDepartamento == "B")
          {
            num1 = dadosBalcao.QtdSolicitado;
            num2 = dadosBalcao.QtdSolicitado;
          }
          else if (dadosBalcao.IdentificacaoDepartamento == "T")
          {
            num3 = dadosBalcao.QtdSolicitado;
            num4 = dadosBalcao.QtdSolicitado;
          }
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalDisponivelBalcao += num1;
            dadosAtendimentoMes.TotalSolicitadoBalcao += num2;
            dadosAtendimentoMes.TotalDisponivelTelePecas += num3;
            dadosAtendimentoMes.TotalSolicitadoTelePecas += num4;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosBalcao.Ano,
              Mes = dadosBalcao.Mes,
              TotalDisponivelBalcao = num1,
              TotalSolicitadoBalcao = num2,
              TotalDisponivelTelePecas = num3,
              TotalSolicitadoTelePecas = num4,
              TotalDisponivelOficina = Decimal.Zero,
              TotalSolicitadoOficina = Decimal.Zero
            });
          }
        }
        str5 = this.BancoDados == "ORACLE" ? " EXTRACT(YEAR FROM PVP.DTA_VENDA_PERDIDA) " : " YEAR(PVP.DTA_VENDA_PERDIDA) ";
        string str10 = this.BancoDados == "ORACLE" ? " EXTRACT(MONTH FROM PVP.DTA_VENDA_PERDIDA) " : " MONTH(PVP.DTA_VENDA_PERDIDA) ";
        string str11 = $@"select GD.IDENTIFICACAO IdentificacaoDepartamento,
                                {str5} Ano,
                                {str10} Mes,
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
                          group by GD.IDENTIFICACAO, {str5}, {str10}
                          order by GD.IDENTIFICACAO, {str5}, {str10}";
        foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(str11))
        {
          decimal num1 = new decimal();
          decimal num2 = new decimal();
          if (dadosVendaPerdida.IdentificacaoDepartamento == "B")
            num1 = dadosVendaPerdida.Quantidade;
          else if (dadosVendaPerdida.IdentificacaoDepartamento == "T")
            num2 = dadosVendaPerdida.Quantidade;
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, bool>) (r => r.Ano == dadosVendaPerdida.Ano && r.Mes == dadosVendaPerdida.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
          if (dadosAtendimentoMes != null)
          {
            dadosAtendimentoMes.TotalSolicitadoBalcao += num1;
            dadosAtendimentoMes.TotalSolicitadoTelePecas += num2;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosAtendimentoMes()
            {
              Ano = dadosVendaPerdida.Ano,
              Mes = dadosVendaPerdida.Mes,
              TotalDisponivelBalcao = Decimal.Zero,
              TotalSolicitadoBalcao = num1,
              TotalDisponivelTelePecas = Decimal.Zero,
              TotalSolicitadoTelePecas = num2,
              TotalDisponivelOficina = Decimal.Zero,
              TotalSolicitadoOficina = Decimal.Zero
            });
          }
        }
      }
      List<decimal> source1 = new List<decimal>();
      List<decimal> source2 = new List<decimal>();
      List<decimal> source3 = new List<decimal>();
      List<decimal> source4 = new List<decimal>();
      List<decimal> source5 = new List<decimal>();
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
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Balcão");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Tele Peças");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Oficina");
      atendimentoPeriodoResult.Tabela.TituloLinhas.Add("Todos Geral");
      dadosGraficoModel.TipoGrafico = "line";
      dadosGraficoModel.LabelsChave.Add(str2);
      dadosGraficoModel.fill = false;
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes> list = source.OrderBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>) (x => x.Ano)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes, int>) (x => x.Mes)).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMes>();
      decimal num5 = new decimal();
      decimal num6 = new decimal();
      decimal num7 = new decimal();
      decimal num8 = new decimal();
      decimal num9 = new decimal();
      decimal num10 = new decimal();
      foreach (RennotiaGrauAtendimentoModulo.DadosAtendimentoMes dadosAtendimentoMes in list)
      {
        decimal num3 = dadosAtendimentoMes.TotalSolicitadoBalcao != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelBalcao / dadosAtendimentoMes.TotalSolicitadoBalcao * 100M, 2) : Decimal.Zero;
        decimal num11 = dadosAtendimentoMes.TotalSolicitadoTelePecas != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelTelePecas / dadosAtendimentoMes.TotalSolicitadoTelePecas * 100M, 2) : Decimal.Zero;
        decimal num12 = dadosAtendimentoMes.TotalSolicitadoOficina != Decimal.Zero ? Math.Round(dadosAtendimentoMes.TotalDisponivelOficina / dadosAtendimentoMes.TotalSolicitadoOficina * 100M, 2) : Decimal.Zero;
        decimal num4 = new decimal();
        if (dadosAtendimentoMes.TotalSolicitadoBalcao + dadosAtendimentoMes.TotalSolicitadoTelePecas + dadosAtendimentoMes.TotalSolicitadoOficina > Decimal.Zero)
          num4 = Math.Round((dadosAtendimentoMes.TotalDisponivelBalcao + dadosAtendimentoMes.TotalDisponivelTelePecas + dadosAtendimentoMes.TotalDisponivelOficina) / (dadosAtendimentoMes.TotalSolicitadoBalcao + dadosAtendimentoMes.TotalSolicitadoTelePecas + dadosAtendimentoMes.TotalSolicitadoOficina) * 100M, 2);
        num5 += dadosAtendimentoMes.TotalDisponivelBalcao;
        num6 += dadosAtendimentoMes.TotalDisponivelTelePecas;
        num7 += dadosAtendimentoMes.TotalDisponivelOficina;
        num8 += dadosAtendimentoMes.TotalSolicitadoBalcao;
        num9 += dadosAtendimentoMes.TotalSolicitadoTelePecas;
        num10 += dadosAtendimentoMes.TotalSolicitadoOficina;
        source1.Add(num3);
        source2.Add(num11);
        source3.Add(num12);
        source4.Add(num4);
        source5.Add(num4);
        atendimentoPeriodoResult.Tabela.TituloColunas.Add(this.Meses[dadosAtendimentoMes.Mes - 1] + "/" + dadosAtendimentoMes.Ano.ToString().Substring(2, 2));
        int ano1 = dadosAtendimentoMes.Ano;
        DateTime? nullable1 = filtro.DataFim;
        int year = nullable1.GetValueOrDefault().Year;
        if (ano1 == year)
        {
          int mes = dadosAtendimentoMes.Mes;
          nullable1 = filtro.DataFim;
          int month = nullable1.GetValueOrDefault().Month;
          if (mes == month)
          {
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Balcão",
              Percentual = num3
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Tele Peças",
              Percentual = num11
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Oficina",
              Percentual = num12
            });
            atendimentoPeriodoResult.Cards.Add(new EstruturaCards()
            {
              Titulo = "Todos Canais",
              Percentual = num4
            });
          }
        }
        dadosGraficoModel.labels.Add(this.Meses[dadosAtendimentoMes.Mes - 1] + "/" + dadosAtendimentoMes.Ano.ToString().Substring(2, 2));
      }
      dadosGraficoModel.Dataset.Add(source5);
      decimal num13 = num8 == Decimal.Zero ? Decimal.Zero : Math.Round(num5 / num8 * 100M, 2);
      decimal num14 = num9 == Decimal.Zero ? Decimal.Zero : Math.Round(num6 / num9 * 100M, 2);
      decimal num15 = num10 == Decimal.Zero ? Decimal.Zero : Math.Round(num7 / num10 * 100M, 2);
      decimal num16 = new decimal();
      if (num10 + num8 + num9 > Decimal.Zero)
        num16 = Math.Round((num7 + num5 + num6) / (num10 + num8 + num9) * 100M, 2);
      atendimentoPeriodoResult.Tabela.TituloColunas.Add("Total");
      source1.Add(num13);
      source2.Add(num14);
      source3.Add(num15);
      source4.Add(num16);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(source1);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(source2);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(source3);
      atendimentoPeriodoResult.Tabela.DadosTabela.Add(source4);
      atendimentoPeriodoResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      atendimentoPeriodoResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return atendimentoPeriodoResult;
    }

    public GrauAtendimentoPeriodoMotivoVendaPerdidaResult GrauAtendimentoPeriodoMotivoVendaPerdida(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida> source = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
      List<int> list1 = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInexistenteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> list2 = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInsuficienteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> list3 = ((IEnumerable<string>) this.rennotiaParametro.VpBoFabricaGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> list4 = ((IEnumerable<string>) this.rennotiaParametro.VpPrecoSuperiorGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> list5 = ((IEnumerable<string>) this.rennotiaParametro.VpRestricaoCreditoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<int> list6 = ((IEnumerable<string>) this.rennotiaParametro.VpCotacaoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
      List<string> stringList = this.RetornaListaCanal(filtro);
      string str1 = $@"select PVP.MOTIVO Motivo,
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
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PVP.MOTIVO, GM.DES_MOTIVO";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(str1))
      {
        int motivo = 0;
        string str2 = "";
        if (list1.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 3;
          str2 = MotivoVendaPerdida.EstoqueInexistente.ObterDescricao();
        }
        else if (list2.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 4;
          str2 = MotivoVendaPerdida.EstoqueInsuficiente.ObterDescricao();
        }
        else if (list3.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 5;
          str2 = MotivoVendaPerdida.BackOrderFabrica.ObterDescricao();
        }
        else if (list4.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 6;
          str2 = MotivoVendaPerdida.PrecoSuperior.ObterDescricao();
        }
        else if (list5.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 7;
          str2 = MotivoVendaPerdida.RestricaoCredito.ObterDescricao();
        }
        else if (list6.Contains(dadosVendaPerdida.Motivo))
        {
          motivo = 8;
          str2 = MotivoVendaPerdida.Cotacao.ObterDescricao();
        }
        else
        {
          motivo = 90000 + dadosVendaPerdida.Motivo;
          str2 = dadosVendaPerdida.DesMotivo;
        }
        RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
        if (motivoVendaPerdida != null)
        {
          motivoVendaPerdida.Quantidade += dadosVendaPerdida.Quantidade;
        }
        else
        {
          motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
          {
            MotivoVendaPerdida = motivo,
            DesMotivoVendaPerdida = str2,
            Quantidade = dadosVendaPerdida.Quantidade
          };
          source.Add(motivoVendaPerdida);
        }
      }
      bool? considerarCanalBalcao = filtro.ConsiderarCanalBalcao;
      if (considerarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string str2 = $@"select sum(OPP.QUANTIDADE) Quantidade,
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
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by case when coalesce(OPP.DISPONIVEL,0) = 0 then 1 else 2 end";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          string str4 = "";
          if (1 == pecasPendentes.Motivo)
            str4 = MotivoVendaPerdida.SemDisponibilidade.ObterDescricao();
          else
            str4 = MotivoVendaPerdida.DisponibilidadeParcial.ObterDescricao();
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == pecasPendentes.Motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
          if (motivoVendaPerdida != null)
          {
            motivoVendaPerdida.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
            {
              MotivoVendaPerdida = pecasPendentes.Motivo,
              DesMotivoVendaPerdida = str4,
              Quantidade = pecasPendentes.Quantidade
            };
            source.Add(motivoVendaPerdida);
          }
        }
      }
      considerarCanalBalcao = filtro.ConsiderarCanalOficina;
      if (considerarCanalBalcao.GetValueOrDefault(false))
      {
        string str2 = $@"select sum(OPS.QUANTIDADE - coalesce(OPS.QTD_ALOCADA,0)) Quantidade,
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
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          string str4 = "";
          if (1 == pecasPendentes.Motivo)
            str4 = MotivoVendaPerdida.SemDisponibilidade.ObterDescricao();
          else
            str4 = MotivoVendaPerdida.DisponibilidadeParcial.ObterDescricao();
          RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida motivoVendaPerdida = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, bool>) (r => r.MotivoVendaPerdida == pecasPendentes.Motivo)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
          if (motivoVendaPerdida != null)
          {
            motivoVendaPerdida.Quantidade += pecasPendentes.Quantidade;
          }
          else
          {
            motivoVendaPerdida = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida()
            {
              MotivoVendaPerdida = pecasPendentes.Motivo,
              DesMotivoVendaPerdida = str4,
              Quantidade = pecasPendentes.Quantidade
            };
            source.Add(motivoVendaPerdida);
          }
        }
      }
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida> list7 = source.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida, Decimal>) (x => x.Quantidade)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>(15).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdida>();
      GrauAtendimentoPeriodoMotivoVendaPerdidaResult motivoVendaPerdidaResult = new GrauAtendimentoPeriodoMotivoVendaPerdidaResult();
      motivoVendaPerdidaResult.Grafico = new EstruturaGrafico();
      motivoVendaPerdidaResult.ListaIdMotivoVendaPerdida = new List<int>();

      DadosGraficoModel dadosGraficoModel1 = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Vendas Perdidas (Top 15)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var dadosAtendimentoMotivoVendaPerdida in list7)
      {
        dadosGraficoModel1.labels.Add(dadosAtendimentoMotivoVendaPerdida.DesMotivoVendaPerdida);
        decimalList.Add(dadosAtendimentoMotivoVendaPerdida.Quantidade);
        motivoVendaPerdidaResult.ListaIdMotivoVendaPerdida.Add(dadosAtendimentoMotivoVendaPerdida.MotivoVendaPerdida);
      }
      dadosGraficoModel1.Dataset.Add(decimalList);
      motivoVendaPerdidaResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel1);
      motivoVendaPerdidaResult.Grafico.TipoGrafico = dadosGraficoModel1.TipoGrafico;
      return motivoVendaPerdidaResult;
    }

    public GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true, true, false, false);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes> source = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
      List<string> stringList = this.RetornaListaCanal(filtro);
      int motivoSelecionado = filtro.MotivoVendaPerdidaDetalhes.GetValueOrDefault();
      if (motivoSelecionado != 1 && motivoSelecionado != 2)
      {
        List<int> list = new List<int>();
        if (motivoSelecionado == 3)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInexistenteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 4)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpEstoqInsuficienteGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 5)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpBoFabricaGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 6)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpPrecoSuperiorGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 7)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpRestricaoCreditoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else if (motivoSelecionado == 8)
          list = ((IEnumerable<string>) this.rennotiaParametro.VpCotacaoGrauAt.Split(',')).Select<string, int>((Func<string, int>) (x => int.Parse(x))).ToList<int>();
        else
          list.Add(motivoSelecionado - 90000);
        string str1 = $@"select PVP.ITEM_ESTOQUE ItemEstoque,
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
                                   and PVP.MOTIVO in ({(object) string.Join<int>(',', (IEnumerable<int>) list)})
                                   and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                                   and PIE.ITEM_DE_FABRICA = 'S'
                                 group by PVP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
        using (List<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>.Enumerator enumerator = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(str1).GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            RennotiaGrauAtendimentoModulo.DadosVendaPerdida current = enumerator.Current;
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == current.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
            if (motivoVendaPerdidaDetalhes != null)
            {
              motivoVendaPerdidaDetalhes.Quantidade += current.Quantidade;
            }
            else
            {
              motivoVendaPerdidaDetalhes = new RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes()
              {
                ItemEstoque = current.ItemEstoque,
                ItemEstoquePub = current.ItemEstoquePub,
                DesItemEstoque = current.DesItemEstoque,
                Quantidade = current.Quantidade
              };
              source.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
      }
      else
      {
        if (filtro.ConsiderarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
        {
          string str2 = "";
          if (motivoSelecionado == 1)
            str2 = " and coalesce(OPP.DISPONIVEL,0) = 0 ";
          else if (motivoSelecionado == 2)
            str2 = " and coalesce(OPP.DISPONIVEL,0) > 0 ";
          string str3 = $@"select PIE.ITEM_ESTOQUE ItemEstoque,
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
                                       and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                                       and PIE.ITEM_DE_FABRICA = 'S'
                                       {str2}
                                     group by PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
          foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str3))
          {
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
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
              source.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
        if (filtro.ConsiderarCanalOficina.GetValueOrDefault(false))
        {
          string str2 = "";
          if (motivoSelecionado == 1)
            str2 = " and coalesce(OPS.QTD_ALOCADA,0) = 0 ";
          else if (motivoSelecionado == 2)
            str2 = " and coalesce(OPS.QTD_ALOCADA,0) > 0 ";
          string str3 = $@"select PIE.ITEM_ESTOQUE ItemEstoque,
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
                                       {str2}
                                     group by PIE.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
          foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str3))
          {
            RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes motivoVendaPerdidaDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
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
              source.Add(motivoVendaPerdidaDetalhes);
            }
          }
        }
      }
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes> list1 = source.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, Decimal>) (x => x.Quantidade)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, string>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes, string>) (x => x.DesItemEstoque)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>(10).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoMotivoVendaPerdidaDetalhes>();
      GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult motivoVendaPerdidaDetalhesResult = new GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult();
      motivoVendaPerdidaDetalhesResult.Grafico = new EstruturaGrafico();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Itens de Vendas Perdidas (Top 10)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var motivoVendaPerdidaDetalhes in list1)
      {
        dadosGraficoModel.labels.Add(motivoVendaPerdidaDetalhes.ItemEstoquePub + " - " + motivoVendaPerdidaDetalhes.DesItemEstoque);
        decimalList.Add(motivoVendaPerdidaDetalhes.Quantidade);
      }
      dadosGraficoModel.Dataset.Add(decimalList);
      motivoVendaPerdidaDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      motivoVendaPerdidaDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return motivoVendaPerdidaDetalhesResult;
    }

    public GrauAtendimentoPeriodoCurvaABCResult GrauAtendimentoPeriodoCurvaABC(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true);
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC> source = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
      List<string> stringList = this.RetornaListaCanal(filtro);
      string str1 = $@"select PIR.CLASS_ABC ClassAbc,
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
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PIR.CLASS_ABC";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(str1))
      {
        RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == dadosVendaPerdida.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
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
          source.Add(atendimentoCurvaAbc);
        }
      }
      bool? considerarCanalBalcao = filtro.ConsiderarCanalBalcao;
      if (considerarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string str2 = $@" SELECT PIR.CLASS_ABC ClassAbc,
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
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by PIR.CLASS_ABC";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == pecasPendentes.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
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
            source.Add(atendimentoCurvaAbc);
          }
        }
      }
      considerarCanalBalcao = filtro.ConsiderarCanalOficina;
      if (considerarCanalBalcao.GetValueOrDefault(false))
      {
        string str2 = $@"select PIR.CLASS_ABC ClassAbc,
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
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC atendimentoCurvaAbc = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, bool>) (r => r.ClassAbc == pecasPendentes.ClassAbc)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC>();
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
            source.Add(atendimentoCurvaAbc);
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
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var atendimentoCurvaAbc in source.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABC, Decimal>) (x => x.Quantidade)))
      {
        dadosGraficoModel.labels.Add(atendimentoCurvaAbc.ClassAbc);
        decimalList.Add(atendimentoCurvaAbc.Quantidade);
        curvaAbcResult.ListaIdCurvaABC.Add(atendimentoCurvaAbc.ClassAbc);
      }
      dadosGraficoModel.Dataset.Add(decimalList);
      curvaAbcResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      curvaAbcResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return curvaAbcResult;
    }

    public GrauAtendimentoPeriodoCurvaABCDetalhesResult GrauAtendimentoPeriodoCurvaABCDetalhes(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, true, false, true, false, true);
      string classeAbc = filtro.ClasseABCDetalhes.Replace("'", "''");
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes> source = new List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
      List<string> stringList = this.RetornaListaCanal(filtro);
      string str1 = $@"select PVP.ITEM_ESTOQUE ItemEstoque,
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
                               and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                               and PIR.CLASS_ABC = '{classeAbc}'
                               and PIE.ITEM_DE_FABRICA = 'S'
                             group by PVP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
      foreach (RennotiaGrauAtendimentoModulo.DadosVendaPerdida dadosVendaPerdida in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosVendaPerdida>(str1))
      {
        RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == dadosVendaPerdida.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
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
          source.Add(curvaAbcDetalhes);
        }
      }
      bool? considerarCanalBalcao = filtro.ConsiderarCanalBalcao;
      if (considerarCanalBalcao.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        string str2 = $@" SELECT OPP.ITEM_ESTOQUE ItemEstoque,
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
                            and GD.IDENTIFICACAO in ({string.Join<string>(',', (IEnumerable<string>) stringList)})
                            and PIR.CLASS_ABC = '{classeAbc}'
                            and PIE.ITEM_DE_FABRICA = 'S'
                          group by OPP.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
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
            source.Add(curvaAbcDetalhes);
          }
        }
      }
      considerarCanalBalcao = filtro.ConsiderarCanalOficina;
      if (considerarCanalBalcao.GetValueOrDefault(false))
      {
        string str2 = $@"select OPS.ITEM_ESTOQUE ItemEstoque,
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
        foreach (RennotiaGrauAtendimentoModulo.DadosPecasPendentes pecasPendentes in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosPecasPendentes>(str2))
        {
          RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes curvaAbcDetalhes = source.Where<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, bool>) (r => r.ItemEstoque == pecasPendentes.ItemEstoque)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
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
            source.Add(curvaAbcDetalhes);
          }
        }
      }
      List<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes> list = source.OrderByDescending<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, Decimal>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, Decimal>) (x => x.Quantidade)).ThenBy<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, string>((Func<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes, string>) (x => x.DesItemEstoque)).Take<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>(10).ToList<RennotiaGrauAtendimentoModulo.DadosAtendimentoCurvaABCDetalhes>();
      GrauAtendimentoPeriodoCurvaABCDetalhesResult curvaAbcDetalhesResult = new GrauAtendimentoPeriodoCurvaABCDetalhesResult();
      curvaAbcDetalhesResult.Grafico = new EstruturaGrafico();

      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel() {
        Dataset = new List<List<Decimal>>(),
        labels = new List<string>(),
        LabelsChave = new List<string>() { "Itens de Curva ABC (Top 10)" },
        fill = false,
        TipoGrafico = "pie"
      };
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var curvaAbcDetalhes in list)
      {
        dadosGraficoModel.labels.Add(curvaAbcDetalhes.ItemEstoquePub + " - " + curvaAbcDetalhes.DesItemEstoque);
        decimalList.Add(curvaAbcDetalhes.Quantidade);
      }
      dadosGraficoModel.Dataset.Add(decimalList);
      curvaAbcDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      curvaAbcDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return curvaAbcDetalhesResult;
    }

    public GrauAtendimentoMobilidadeEstoqueResult GrauAtendimentoMobilidadeEstoque(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, false, true, true);
      string consultaMobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro);
      string str = $@"select MOBI.Mobilidade,
                                   count(1) Quantidade
                              from ({consultaMobilidadeEstoque}) MOBI
                             group by MOBI.MOBILIDADE
                             order by MOBI.MOBILIDADE";
      List<RennotiaGrauAtendimentoModulo.DadosMobilidade> list = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosMobilidade>(str);
      GrauAtendimentoMobilidadeEstoqueResult mobilidadeEstoqueResult = new GrauAtendimentoMobilidadeEstoqueResult();
      mobilidadeEstoqueResult.Grafico = new EstruturaGrafico();
      mobilidadeEstoqueResult.ListaIdMobilidade = new List<string>();
      DadosGraficoModel dadosGraficoModel = new DadosGraficoModel();
      dadosGraficoModel.Dataset = new List<List<Decimal>>();
      dadosGraficoModel.labels = new List<string>();
      dadosGraficoModel.LabelsChave = new List<string>()
      {
        $"Mobilidade Estoque - {(this.rennotiaParametro.CalculoMobilidadeGrauAt == 'P' ? 9 : 12)} meses"
      };
      dadosGraficoModel.fill = false;
      dadosGraficoModel.TipoGrafico = "pie";
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var dadosMobilidade in list)
      {
        dadosGraficoModel.labels.Add(dadosMobilidade.Mobilidade);
        decimalList.Add(dadosMobilidade.Quantidade);
        mobilidadeEstoqueResult.ListaIdMobilidade.Add(dadosMobilidade.Mobilidade);
      }
      dadosGraficoModel.Dataset.Add(decimalList);
      mobilidadeEstoqueResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      mobilidadeEstoqueResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return mobilidadeEstoqueResult;
    }

    public GrauAtendimentoMobilidadeEstoqueDetalhesResult GrauAtendimentoMobilidadeEstoqueDetalhes(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, false, true, true, false, false, true);
      string mobilidade = filtro.MobilidadeDetalhes.Replace("'", "''");
      string consultaMobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro);
      string str = $@"select {(this.BancoDados == "ORACLE" ? "" : "top 10")}
                                   MOBI.ItemEstoque,
                                   MOBI.ItemEstoquePub,
                                   MOBI.DesItemEstoque,
                                   MOBI.TotalFrequencia
                              from ({consultaMobilidadeEstoque}
                             {(this.BancoDados == "ORACLE" ? " order by PIE.DES_ITEM_ESTOQUE " : "")}) MOBI
                             where MOBI.MOBILIDADE = '{mobilidade}'
                             {(this.BancoDados == "ORACLE" ? " and ROWNUM <= 10 " : " order by MOBI.DesItemEstoque ")}";
      List<RennotiaGrauAtendimentoModulo.DadosMobilidadeEstoque> atendimentoModulo = this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosMobilidadeEstoque>(str);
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
      List<Decimal> decimalList = new List<Decimal>();
      foreach (var dadosMobilidadeEstoque in atendimentoModulo)
      {
        dadosGraficoModel.labels.Add(dadosMobilidadeEstoque.ItemEstoquePub + " - " + dadosMobilidadeEstoque.DesItemEstoque);
        decimalList.Add((Decimal) dadosMobilidadeEstoque.TotalFrequencia);
      }
      dadosGraficoModel.Dataset.Add(decimalList);
      estoqueDetalhesResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      estoqueDetalhesResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return estoqueDetalhesResult;
    }

    public GrauAtendimentoConceitoStarClassResult GrauAtendimentoStarClass(
      GrauAtendimentoRequest filtro)
    {
      this.ValidaFiltros(filtro, false, true, true);
      DateTime dateTime1 = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, 1, 1);
      int? anoMes = filtro.AnoMes;
      DateTime dateTime2 = new DateTime(anoMes.GetValueOrDefault() / 100, anoMes.GetValueOrDefault() % 100, 1);
      DateTime dateTime3 = dateTime2.UltimoDia();
      string mobilidadeEstoque = this.RetornaSqlConsultaMobilidadeEstoque(filtro, true);
      List<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes> source = new List<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();

      var canalAtendimento = RetornaListaCanal(filtro);

      for (DateTime dateTime = dateTime1; dateTime <= dateTime3; dateTime = dateTime.AddMonths(1))
      {
        source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "A",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "B",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "C",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
        if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
          source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
          {
            Mobilidade = "D",
            Ano = dateTime.Year,
            Mes = dateTime.Month,
            QuantidadeSolicitada = Decimal.Zero,
            QuantidadeAtendida = Decimal.Zero
          });
        source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
        {
          Mobilidade = "N",
          Ano = dateTime.Year,
          Mes = dateTime.Month,
          QuantidadeSolicitada = Decimal.Zero,
          QuantidadeAtendida = Decimal.Zero
        });
      }
      string str1;
      string str2;
      if (BancoDados == "ORACLE")
      {
        str1 = " EXTRACT(YEAR FROM OPS.DTA_SOLICITACAO) ";
        str2 = " EXTRACT(MONTH FROM OPS.DTA_SOLICITACAO) ";
      }
      else
      {
        str1 = " YEAR(OPS.DTA_SOLICITACAO) ";
        str2 = " MONTH(OPS.DTA_SOLICITACAO) ";
      }
      var considerarCanalOficina = filtro.ConsiderarCanalOficina;
      decimal num1;
      if (considerarCanalOficina.GetValueOrDefault(false))
      {
        string str3 = $@"select OFICINA.ItemEstoque,
                                OFICINA.Ano,
                                OFICINA.Mes,
                                OFICINA.QtdSolicitado,
                                OFICINA.QtdDisponivel,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {str1} Ano,
                                        {str2} Mes,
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
                                    and OPS.DTA_SOLICITACAO between {CNPUtils.DataPSql(dateTime1, BancoDados)}
                                                                and {CNPUtils.DataPSql(dateTime3, BancoDados)}
                                    and PIE.ITEM_DE_FABRICA = 'S'
                                  group by PIE.ITEM_ESTOQUE, {str1}, {str2}) OFICINA
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.itemestoque = OFICINA.ItemEstoque)
                          order by OFICINA.ItemEstoque, OFICINA.Ano, OFICINA.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosOficina dadosOficina in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosOficina>(str3))
        {
          num1 = dadosOficina.QtdSolicitado - (dadosOficina.QtdSolicitado > dadosOficina.QtdDisponivel ? dadosOficina.QtdSolicitado - dadosOficina.QtdDisponivel : Decimal.Zero);
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = source.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosOficina.Mobilidade && r.Ano == dadosOficina.Ano && r.Mes == dadosOficina.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            starClassMes.QuantidadeSolicitada += dadosOficina.QtdSolicitado;
            starClassMes.QuantidadeAtendida += num1;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
            {
              Mobilidade = dadosOficina.Mobilidade,
              Ano = dadosOficina.Ano,
              Mes = dadosOficina.Mes,
              QuantidadeSolicitada = dadosOficina.QtdSolicitado,
              QuantidadeAtendida = num1
            });
          }
        }
      }
      considerarCanalOficina = filtro.ConsiderarCanalBalcao;
      if (considerarCanalOficina.GetValueOrDefault(false) || filtro.ConsiderarCanalTelepeca.GetValueOrDefault(false))
      {
        if (BancoDados == "ORACLE")
        {
          str1 = " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) ";
          str2 = " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) ";
        }
        else
        {
          str1 = " YEAR(FMC.DTA_DOCUMENTO) ";
          str2 = " MONTH(FMC.DTA_DOCUMENTO) ";
        }
        string str4 = $@"select BALCAO.ItemEstoque,
                                BALCAO.Ano,
                                BALCAO.Mes,
                                BALCAO.QtdAtendida,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {str1} Ano,
                                        {str2} Mes,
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
                                    and FMC.DTA_DOCUMENTO between {CNPUtils.DataPSql(dateTime1, BancoDados)}
                                                              and {CNPUtils.DataPSql(dateTime3, BancoDados)}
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
                                  group by PIE.ITEM_ESTOQUE, {str1}, {str2}) BALCAO
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.ItemEstoque = BALCAO.ItemEstoque)
                          order by BALCAO.ItemEstoque, BALCAO.Ano, BALCAO.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(str4))
        {
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = source.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosBalcao.Mobilidade && r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            starClassMes.QuantidadeSolicitada += dadosBalcao.QtdAtendida;
            starClassMes.QuantidadeAtendida += dadosBalcao.QtdAtendida;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
            {
              Mobilidade = dadosBalcao.Mobilidade,
              Ano = dadosBalcao.Ano,
              Mes = dadosBalcao.Mes,
              QuantidadeSolicitada = dadosBalcao.QtdAtendida,
              QuantidadeAtendida = dadosBalcao.QtdAtendida
            });
          }
        }
        if (BancoDados == "ORACLE")
        {
          str1 = " EXTRACT(YEAR FROM OPP.DTA_INCLUSAO) ";
          str2 = " EXTRACT(MONTH FROM OPP.DTA_INCLUSAO) ";
        }
        else
        {
          str1 = " YEAR(OPP.DTA_INCLUSAO) ";
          str2 = " MONTH(OPP.DTA_INCLUSAO) ";
        }
        string str5 = $@"select REQUI.ItemEstoque,
                                REQUI.Ano,
                                REQUI.Mes,
                                REQUI.QtdRequisitado,
                                MOBI.Mobilidade
                           from (select PIE.ITEM_ESTOQUE ItemEstoque,
                                        {str1} Ano,
                                        {str2} Mes,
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
                                    and OPP.DTA_INCLUSAO between {CNPUtils.DataPSql(dateTime1, BancoDados)}
                                                             and {CNPUtils.DataPSql(dateTime3, BancoDados)}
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
                                  group by PIE.ITEM_ESTOQUE, {str1}, {str2}) REQUI
                          inner join ({mobilidadeEstoque}) MOBI on (MOBI.ItemEstoque = REQUI.ItemEstoque)
                          order by REQUI.ItemEstoque, REQUI.Ano, REQUI.Mes";
        foreach (RennotiaGrauAtendimentoModulo.DadosBalcao dadosBalcao in this.DbContext.ObterLista<RennotiaGrauAtendimentoModulo.DadosBalcao>(str5))
        {
          RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes starClassMes = source.Where<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, bool>) (r => r.Mobilidade == dadosBalcao.Mobilidade && r.Ano == dadosBalcao.Ano && r.Mes == dadosBalcao.Mes)).FirstOrDefault<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
          if (starClassMes != null)
          {
            starClassMes.QuantidadeSolicitada += dadosBalcao.QtdRequisitado;
          }
          else
          {
            source.Add(new RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes()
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

      var dadosMobilidadeStarClassMesList = source.OrderBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>) (x => x.Ano)).ThenBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, int>) (x => x.Mes)).ThenBy<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, string>((Func<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes, string>) (x => x.Mobilidade)).ToList<RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes>();
      List<Decimal> decimalList1 = new List<Decimal>();
      List<Decimal> decimalList2 = new List<Decimal>();
      List<Decimal> decimalList3 = new List<Decimal>();
      List<Decimal> decimalList4 = new List<Decimal>();
      List<Decimal> decimalList5 = new List<Decimal>();
      List<Decimal> decimalList6 = new List<Decimal>();
      List<Decimal> decimalList7 = new List<Decimal>();
      List<Decimal> decimalList8 = new List<Decimal>();
      List<Decimal> decimalList9 = new List<Decimal>();
      List<Decimal> decimalList10 = new List<Decimal>();
      List<Decimal> decimalList11 = new List<Decimal>();
      List<Decimal> decimalList12 = new List<Decimal>();
      Decimal num2 = new Decimal();
      Decimal num3 = new Decimal();
      Decimal num4 = new Decimal();
      Decimal num5 = new Decimal();
      Decimal num6 = new Decimal();
      Decimal num7 = new Decimal();
      Decimal num8 = new Decimal();
      Decimal num9 = new Decimal();
      Decimal num10 = new Decimal();
      Decimal num11 = new Decimal();
      Decimal num12 = new Decimal();
      Decimal num13 = new Decimal();
      Decimal num14 = new Decimal();
      Decimal num15 = new Decimal();
      Decimal num16 = new Decimal();
      Decimal num17 = new Decimal();
      Decimal num18 = new Decimal();
      Decimal num19 = new Decimal();
      Decimal num20 = new Decimal();
      Decimal num21 = new Decimal();
      Decimal num22 = new Decimal();
      Decimal num23 = new Decimal();
      foreach (RennotiaGrauAtendimentoModulo.DadosMobilidadeStarClassMes mobilidadeStarClassMes in dadosMobilidadeStarClassMesList)
      {
        if (mobilidadeStarClassMes.Mobilidade == "A")
        {
          num2 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num3 += mobilidadeStarClassMes.QuantidadeAtendida;
          num8 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num9 += mobilidadeStarClassMes.QuantidadeAtendida;
          num16 = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          decimalList3.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList3.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList3.Add(num16);
          decimalList5.Add(num16);
          num19 = mobilidadeStarClassMes.QuantidadeSolicitada;
          num20 = mobilidadeStarClassMes.QuantidadeAtendida;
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
          num2 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num3 += mobilidadeStarClassMes.QuantidadeAtendida;
          num10 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num11 += mobilidadeStarClassMes.QuantidadeAtendida;
          num17 = num19 + mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round((num20 + mobilidadeStarClassMes.QuantidadeAtendida) * 100M / (num19 + mobilidadeStarClassMes.QuantidadeSolicitada), 2);
          num18 = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          decimalList4.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList4.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList4.Add(num18);
          decimalList6.Add(num18);
          decimalList1.Add(num19 + mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList1.Add(num20 + mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList1.Add(num17);
          decimalList7.Add(num17);
          num19 = new Decimal();
          num20 = new Decimal();
        }
        else if (mobilidadeStarClassMes.Mobilidade == "C")
        {
          num12 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num13 += mobilidadeStarClassMes.QuantidadeAtendida;
          num21 = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          decimalList2.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList2.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList2.Add(num21);
          decimalList8.Add(num21);
        }
        else if (mobilidadeStarClassMes.Mobilidade == "D")
        {
          num14 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num15 += mobilidadeStarClassMes.QuantidadeAtendida;
          num22 = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          decimalList10.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList10.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList10.Add(num22);
          decimalList9.Add(num22);
        }
        else if (mobilidadeStarClassMes.Mobilidade == "N")
        {
          num4 += mobilidadeStarClassMes.QuantidadeSolicitada;
          num5 += mobilidadeStarClassMes.QuantidadeAtendida;
          num23 = mobilidadeStarClassMes.QuantidadeSolicitada == Decimal.Zero ? Decimal.Zero : Math.Round(mobilidadeStarClassMes.QuantidadeAtendida * 100M / mobilidadeStarClassMes.QuantidadeSolicitada, 2);
          decimalList11.Add(mobilidadeStarClassMes.QuantidadeSolicitada);
          decimalList11.Add(mobilidadeStarClassMes.QuantidadeAtendida);
          decimalList11.Add(num23);
          decimalList12.Add(num23);
        }
      }
      conceitoStarClassResult.Tabela.TituloLinhas.Add("A+B");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("A");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("B");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("C");
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
        conceitoStarClassResult.Tabela.TituloLinhas.Add("D");
      conceitoStarClassResult.Tabela.TituloLinhas.Add("N");
      dadosGraficoModel.TipoGrafico = "bar";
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
      num17 = num2 == Decimal.Zero ? Decimal.Zero : Math.Round(num3 * 100M / num2, 2);
      num18 = num8 == Decimal.Zero ? Decimal.Zero : Math.Round(num9 * 100M / num8, 2);
      num23 = num10 == Decimal.Zero ? Decimal.Zero : Math.Round(num11 * 100M / num10, 2);
      Decimal num24 = num12 == Decimal.Zero ? Decimal.Zero : Math.Round(num13 * 100M / num12, 2);
      Decimal num25 = num14 == Decimal.Zero ? Decimal.Zero : Math.Round(num15 * 100M / num14, 2);
      Decimal num26 = num4 == Decimal.Zero ? Decimal.Zero : Math.Round(num5 * 100M / num4, 2);
      decimalList1.Add(num2);
      decimalList1.Add(num3);
      decimalList1.Add(num17);
      decimalList3.Add(num8);
      decimalList3.Add(num9);
      decimalList3.Add(num18);
      decimalList4.Add(num10);
      decimalList4.Add(num11);
      decimalList4.Add(num23);
      decimalList2.Add(num12);
      decimalList2.Add(num13);
      decimalList2.Add(num24);
      decimalList10.Add(num14);
      decimalList10.Add(num15);
      decimalList10.Add(num25);
      decimalList11.Add(num4);
      decimalList11.Add(num5);
      decimalList11.Add(num26);
      decimalList7.Add(num17);
      decimalList5.Add(num18);
      decimalList6.Add(num23);
      decimalList8.Add(num24);
      decimalList9.Add(num25);
      decimalList12.Add(num26);
      conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList1);
      conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList3);
      conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList4);
      conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList2);
      dadosGraficoModel.Dataset.Add(decimalList7);
      dadosGraficoModel.Dataset.Add(decimalList5);
      dadosGraficoModel.Dataset.Add(decimalList6);
      dadosGraficoModel.Dataset.Add(decimalList8);
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'D')
      {
        conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList10);
        dadosGraficoModel.Dataset.Add(decimalList9);
      }
      conceitoStarClassResult.Tabela.DadosTabela.Add(decimalList11);
      dadosGraficoModel.Dataset.Add(decimalList12);
      conceitoStarClassResult.Grafico.Grafico = this.FuncoesDashboard.MontaDadosGrafico(dadosGraficoModel);
      conceitoStarClassResult.Grafico.TipoGrafico = dadosGraficoModel.TipoGrafico;
      return conceitoStarClassResult;
    }

    private string RetornaSqlConsultaMobilidadeEstoque(GrauAtendimentoRequest filtro, bool apenasMobilidade = false)
    {
      int num1;
      string str1;
      if (this.rennotiaParametro.CalculoMobilidadeGrauAt == 'P')
      {
        num1 = 9;
        str1 = "case\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 7 then 'A'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 4 then 'B'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 1 then 'C'\n                                      else 'N'\n                                    end Mobilidade";
      }
      else
      {
        num1 = 12;
        str1 = "case\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 10 then 'A'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 7 then 'B'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 4 then 'C'\n                                      when count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) >= 1 then 'D'\n                                      else 'N'\n                                    end Mobilidade";
      }
      int num2 = num1;
      DateTime dateTime1 = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, filtro.AnoMes.GetValueOrDefault() % 100, 1);
      int num3 = -num2;
      DateTime dateTime2 = dateTime1.AddMonths(num3);
      DateTime dateTime3 = new DateTime(filtro.AnoMes.GetValueOrDefault() / 100, filtro.AnoMes.GetValueOrDefault() % 100, 1);
      dateTime3 = dateTime3.AddDays(-1.0);
      List<string> stringList = this.RetornaListaCanal(filtro);
      string str2;
      string str3;
      if (this.BancoDados == "ORACLE")
      {
        str2 = " EXTRACT(YEAR FROM FMC.DTA_DOCUMENTO) ";
        str3 = " EXTRACT(MONTH FROM FMC.DTA_DOCUMENTO) ";
      }
      else
      {
        str2 = " YEAR(FMC.DTA_DOCUMENTO) ";
        str3 = " MONTH(FMC.DTA_DOCUMENTO) ";
      }
      string str4 = !apenasMobilidade ? $@"select PIR.ITEM_ESTOQUE ItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                {str1},
                                count(case when NOTA.ITEM_ESTOQUE is null then null else 1 end) TotalFrequencia
                           from PEC_ITEM_REVENDA PIR
                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PIR.EMPRESA
                                                          and PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)" : $@"select PIR.ITEM_ESTOQUE ItemEstoque,
                                {str1}
                           from PEC_ITEM_REVENDA PIR";
      string consulta = str4 + $@"        left JOIN (select FMI.EMPRESA,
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
                                          where FMC.DTA_DOCUMENTO between {(object) CNPUtils.DataPSql(dateTime2, this.BancoDados)}
                                                                      and {(object) CNPUtils.DataPSql(dateTime3, this.BancoDados)}
                                            and FMC.STATUS = 'F' 
                                            and FTT.TIPO = 'S'
                                            and CC.ORIGEM IN ('P','O')
                                            and GD.IDENTIFICACAO in ({(object) string.Join<string>(',', (IEnumerable<string>) stringList)})
                                          group by FMI.EMPRESA,
                                                   FMI.REVENDA,
                                                   {str2},
                                                   {str3},
                                                   FMI.ITEM_ESTOQUE) NOTA on (NOTA.EMPRESA = PIR.EMPRESA
                                                                          and NOTA.REVENDA = PIR.REVENDA
                                                                          and NOTA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                             where PIR.EMPRESA = {(object) filtro.Empresa}
                               and PIR.REVENDA = {(object) filtro.Revenda}";
      if (apenasMobilidade)
        consulta += "   group by PIR.ITEM_ESTOQUE";
      else
        consulta += "     and PIE.ITEM_DE_FABRICA = 'S'\n                             group by PIR.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE";
      return consulta;
    }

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
      if (filtros.Empresa == 0 || filtros.Revenda == 0)
        exceptionList.AddMessage("Empresa/Revenda deve ser informada");
      if (validaPeriodo)
      {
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
          int num1 = anoMes.GetValueOrDefault() % 100;
          if (num1 < 1 || num1 > 12)
            exceptionList.AddMessage("Ano-Mes de referencia invalido");
        }
      }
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
        int? nullable = filtros.MotivoVendaPerdidaDetalhes;
        if (nullable.GetValueOrDefault() == 0)
          exceptionList.AddMessage("É necessário informar um motivo de Venda Perdida.");
      }
      if (validaClasseABC && string.IsNullOrEmpty(filtros.ClasseABCDetalhes))
        exceptionList.AddMessage("É necessário informar uma Classe ABC.");
      if (validaMobilidade && string.IsNullOrEmpty(filtros.MobilidadeDetalhes))
        exceptionList.AddMessage("É necessário informar uma Mobilidade.");
      exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
    }

    private class DadosOficina
    {
      public string ClassAbc { get; set; }

      public int Ano { get; set; }

      public int Mes { get; set; }

      public Decimal QtdSolicitado { get; set; }

      public Decimal QtdDisponivel { get; set; }

      public string Mobilidade { get; set; }
    }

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

    private class DadosPecasPendentes
    {
      public int ItemEstoque { get; set; }

      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public int Motivo { get; set; }

      public string ClassAbc { get; set; }

      public Decimal Quantidade { get; set; }
    }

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

    private class DadosMobilidade
    {
      public string Mobilidade { get; set; }

      public Decimal Quantidade { get; set; }
    }

    private class DadosMobilidadeEstoque
    {
      public string ItemEstoquePub { get; set; }

      public string DesItemEstoque { get; set; }

      public int TotalFrequencia { get; set; }
    }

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

/*
 * Builds one SQL statement that totals vehicle sales per company and revenda, vehicle, date and
 * operation, runs it, and folds the rows into a report table with one line per "empresa.revenda"
 * key and new/used flag. The do-while loop emits one SELECT per chunk of the company/revenda list,
 * joined by UNION. An optional direct-sale SELECT from VEI_VEICULO is appended with the same
 * column layout. The first pass over the result adds each row into the current-period,
 * comparison-period or prior-year buckets. The second pass derives per-unit values, working-day
 * projections, percentages and the result net of the department expense. The private helpers
 * return SQL fragments whose open parentheses and trailing commas the caller relies on.
 */
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Geral;
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.Gerencial.Modulos.Veiculos
{
  /// <summary>
  /// Stateless: all working data lives in locals of ConsultaVeiculosEmpresaRevenda, so separate
  /// calls share nothing.
  /// </summary>
  public class VeiculosEmpresaRevendaModulo
  {
    /// <summary>
    /// Returns the VEICULOS_EMPRESA table. Columns ending in MES1 hold the current period and those
    /// ending in MES2 hold the comparison period. Empty string parameters switch off their filter
    /// or value column. PNovoUsado 0 keeps only 'N' and 1 keeps only 'U'; any other value keeps
    /// both. ConsiderarRevenda 0 groups by FMC.EMPRESA/REVENDA and any other value by the *_ORIGEM
    /// pair. LucroResultado picks which projection RESULTADO is based on. A malformed Familia or
    /// DeptoVeiculo list throws ArgumentException before any query runs.
    /// </summary>
    public DataTable ConsultaVeiculosEmpresaRevenda(DateTime dataInicio, DateTime dataFim, string empresaRevenda,
                                                    string TransDevolucao, string TransVendaInterna, string Cortesia,
                                                    string Retorno, string Familia, int LucroResultado, string TAC,
                                                    string PLUS, string BonusFabrica, string BonusEmplacamento,
                                                    int ConsiderarRevenda, bool VendaDireta,
                                                    string DeptoVeiculosNovos, string DeptoVeiculosUsados,
                                                    int PNovoUsado, string DeptoVeiculo, bool ImprimirSomentePeriodo)
    {
      // Overwritten for every report line by the GerCalendario call in the second loop, so each
      // line uses its own company/revenda calendar.
      double DiasUteisMes = 0;
      double DiasUteisPeriodo = 0;

      StringBuilder strConsulta = new StringBuilder();
      // Passed by ref to PegaBrirazoRevenda, which takes a chunk off it on each pass; the do-while
      // ends when it is empty. When empresaRevenda is "" the loop runs once with no company
      // filter.
      string empresaRevendaRestante = empresaRevenda;
      // Keyed by EMPRESA plus REVENDA. The Find before each Add keeps a pair from being inserted
      // twice, which would throw a ConstraintException on the primary key.
      DataTable tb_emp_rev = new DataTable("EMP_REV");
      tb_emp_rev.Columns.Add("EMPRESA", typeof(int));
      tb_emp_rev.Columns.Add("REVENDA", typeof(int));
      tb_emp_rev.PrimaryKey = new DataColumn[] { tb_emp_rev.Columns[0], tb_emp_rev.Columns[1] };

      // The primary key EMPRESA_REVENDA plus NOVO_USADO is what merges every query row of one
      // revenda and one new/used flag into a single report line through Rows.Find.
      DataTable tb_veiculos_empresa = new DataTable("VEICULOS_EMPRESA");
      tb_veiculos_empresa.Columns.Add("EMPRESA_REVENDA", typeof(string));
      tb_veiculos_empresa.Columns.Add("NOVO_USADO", typeof(string));
      tb_veiculos_empresa.Columns.Add("QTD_MES1", typeof(int));
      tb_veiculos_empresa.Columns.Add("QTD_MES2", typeof(int));
      tb_veiculos_empresa.Columns.Add("LBT_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LBT_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("LBU_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LBU_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("NOME_EMPRESA", typeof(string));
      tb_veiculos_empresa.Columns.Add("DESCR_NOVO_USADO", typeof(string));
      tb_veiculos_empresa.Columns.Add("_ORDEMLINHA", typeof(string));
      tb_veiculos_empresa.Columns.Add("LBP_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LBP_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("LG_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LG_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("LUCRO_BRUTO_V_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LUCRO_GERENCIAL_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("LUCRO_BRUTO_V_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("LUCRO_GERENCIAL_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("DIAS_UTEIS_MES", typeof(float));
      tb_veiculos_empresa.Columns.Add("DIAS_UTEIS_PERIODO", typeof(float));
      tb_veiculos_empresa.Columns.Add("PROJ_QTD", typeof(float));
      tb_veiculos_empresa.Columns.Add("MEDIA_QTD", typeof(float));
      tb_veiculos_empresa.Columns.Add("PROJ_LB", typeof(float));
      tb_veiculos_empresa.Columns.Add("PROJ_LG", typeof(float));
      tb_veiculos_empresa.Columns.Add("PROJ_LBP", typeof(float));
      tb_veiculos_empresa.Columns.Add("DESPESA", typeof(float));
      tb_veiculos_empresa.Columns.Add("RESULTADO", typeof(float));
      tb_veiculos_empresa.Columns.Add("QTD_ANO_ANTERIOR", typeof(int));
      tb_veiculos_empresa.Columns.Add("RETORNO", typeof(float));
      tb_veiculos_empresa.Columns.Add("TAC", typeof(float));
      tb_veiculos_empresa.Columns.Add("PLUS", typeof(float));
      tb_veiculos_empresa.Columns.Add("BONUS_FABRICA", typeof(float));
      tb_veiculos_empresa.Columns.Add("BONUS_EMPLACAMENTO", typeof(float));
      tb_veiculos_empresa.Columns.Add("LUCRO_BRUTO_FI", typeof(float));
      tb_veiculos_empresa.Columns.Add("VALOR_VENDA1", typeof(float));
      tb_veiculos_empresa.Columns.Add("VALOR_VENDA2", typeof(float));
      tb_veiculos_empresa.Columns.Add("PER_LUCRO_GERENCIAL_MES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("PER_LUCRO_GERENCIAL_MES2", typeof(float));
      tb_veiculos_empresa.Columns.Add("VALOR_VENDA_PRES1", typeof(float));
      tb_veiculos_empresa.Columns.Add("VALOR_VENDA_PRES2", typeof(float));
      // The key columns must be set on a new row before it is added, because primary-key columns
      // reject nulls.
      tb_veiculos_empresa.PrimaryKey = new DataColumn[] { tb_veiculos_empresa.Columns[0], tb_veiculos_empresa.Columns[1] };

      // The month expression differs by database. Oracle's TO_CHAR yields text such as '03', while
      // MONTH yields a number; both are later read with ToInt. The same text is reused in the
      // GROUP BY and, with the column swapped, in the direct-sale branch, so all three uses must
      // stay in step.
      string ConsultaMes;
      if (Conexao.BancoDados() == "ORACLE")
        ConsultaMes = " TO_CHAR(FMC.DTA_ENTRADA_SAIDA, 'MM') ";
      else
        ConsultaMes = " MONTH (FMC.DTA_ENTRADA_SAIDA) ";

      DateTime PrimeiraDataAno;
      DateTime UltimaDataAno;

      // Prior-year window used both in the SQL filter and to route rows into QTD_ANO_ANTERIOR. In
      // period mode it is the exact same dates one year back. Otherwise its start is taken through
      // PrimeiroDia() of the shifted start date, and its end is the shifted end date.
      if (ImprimirSomentePeriodo)
      {
        PrimeiraDataAno = dataInicio.AddYears(-1);
        UltimaDataAno = dataFim.AddYears(-1);
      }
      else
      {
        PrimeiraDataAno = dataInicio.AddYears(-1).PrimeiroDia();
        UltimaDataAno = dataFim.AddYears(-1);
      }

      // Each pass appends one complete SELECT … GROUP BY. UNION is added only while part of the
      // list remains, so the text never ends on a dangling UNION.
      do
      {
        // This choice of column pair must match the GER_REVENDA join, the company filter and the
        // GROUP BY further down. A mismatch would group by columns that are not selected.
        if (ConsiderarRevenda == 0)
          strConsulta.Append(GetSqlCastEmpresaRevenda("FMC.EMPRESA", "FMC.REVENDA"));
        else
          strConsulta.Append(GetSqlCastEmpresaRevenda("FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM"));

        // Column order here is positional for the UNION. The direct-sale SELECT must list the same
        // columns in the same order and count: keys, name, flag, vehicle, month, date, contact,
        // type, six value columns, two internal-sale columns, the sale totals and FATOPERACAO.
        strConsulta.Append(@"        GER.NOME_FANTASIA,
                                    VEI.NOVO_USADO,
                                    VEI.VEICULO, "
                                     + ConsultaMes +
                                   @" MESVENDA,
                                       FMC.DTA_ENTRADA_SAIDA DTA_VENDA,
                                       FMC.CONTATO,
                                       TT.TIPO TIPO, ");

        // Each optional account list adds a SUM over an alias that only exists if the matching
        // MontaSqlLucroBruto join is appended further down under the same condition. Otherwise a
        // zero column keeps the layout fixed for the UNION and for the reader loop.
        if (Cortesia != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBC.VALOR)", "CORTESIA"));
        else
          strConsulta.Append(GetSqlCastValue("0", "CORTESIA"));

        if (Retorno != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBR.VALOR)", "RETORNO"));
        else
          strConsulta.Append(GetSqlCastValue("0", "RETORNO"));

        if (TAC != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBT.VALOR)", "TAC"));
        else
          strConsulta.Append(GetSqlCastValue("0", "TAC"));

        if (PLUS != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBP.VALOR)", "PLUS"));
        else
          strConsulta.Append(GetSqlCastValue("0", "PLUS"));

        if (BonusFabrica != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBF.VALOR)", "BONUS_FABRICA"));
        else
          strConsulta.Append(GetSqlCastValue("0", "BONUS_FABRICA"));

        if (BonusEmplacamento != "")
          strConsulta.Append(GetSqlCastValue("SUM(LCBE.VALOR)", "BONUS_EMPLACAMENTO"));
        else
          strConsulta.Append(GetSqlCastValue("0", "BONUS_EMPLACAMENTO"));

        // Two net differences are produced. VAL_VENDA_INTERNA is subtracted from the
        // current-period gross profit, and VAL_VENDA_INTERNA_MA from the comparison-period one.
        // Their aliases come from the "I" and "A" MontaSqlVendaInterna joins appended under the
        // same condition.
        if (TransVendaInterna != "")
          strConsulta.Append(@"CAST(SUM(COALESCE(VINI1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINI2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,
                               CAST(SUM(COALESCE(VINA1.VALOR,0)) AS NUMERIC(13, 2)) - CAST(SUM(COALESCE(VINA2.VALOR,0)) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA_MA, ");
        else
          strConsulta.Append(@"CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA_MA,");

        // The MontaSQL helpers are given the aliases "PRO" and "VEI", so the derived tables below
        // must keep those aliases. The FME self-join via fatoperacao_original lets the proposal
        // match use the original operation's company, revenda and contact when one exists, falling
        // back to the current operation through coalesce.
        strConsulta.Append(@" Sum(" + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + @") VALOR_VENDA_PRES,
                              (count(VEI.VEICULO)) QUANTIDADE,
                              (sum(FMV.VAL_TOTAL) - sum(FMV.VAL_DESCONTO)) VALOR_VENDA,
                              (sum (FMV.VAL_CUSTO)) VALOR_CUSTO_HIST, " +
                     "       sum(" + FuncoesGeraisUtils.MontaSQLValorLucroBruto("PRO", "VEI") + ") LUCRO_BRUTO_V, " +
                     "       sum(" + FuncoesGeraisUtils.MontaSQLValorLucroGerencial("PRO", "VEI") + ") LUCRO_GERENCIAL, FMC.FATOPERACAO " +
                     " from FAT_MOVIMENTO_CAPA FMC " +
                     "       inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, " +
                     "                          CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO, VAL_CUSTO " +
                     "                   from FAT_MOVIMENTO_VEICULO) FMV " +
                     "                                                             on (FMV.EMPRESA            = FMC.EMPRESA " +
                     "                                                          and FMV.REVENDA            = FMC.REVENDA " +
                     "                                                          and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
                     "                                                          and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
                     "                                                          and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO  " +
                     "                                                          and FMV.CONTADOR           = FMC.CONTADOR) " +
                     "       inner join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, VAL_PRESENTE_VENDA " +
                     "                   from VEI_VEICULO) VEI " +
                     "                                                               on (VEI.EMPRESA = FMV.EMPRESA " +
                     "                                                                     and VEI.VEICULO = FMV.VEICULO) " +
                     "       inner join (select EMPRESA, MODELO, FAMILIA " +
                     "                   from VEI_MODELO) VMO " +
                     "                                                               on (VMO.EMPRESA = VEI.EMPRESA " +
                     "                                                                     and VMO.MODELO  = VEI.MODELO) " +
                     "       inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO " +
                     "                   from FAT_TIPO_TRANSACAO) TT " +
                     "                                                           on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) " +
                     "       left outer join (select empresa, revenda, contato, fatoperacao " +
                     "                        from fat_movimento_capa) FME " +
                     "                                                             on (fme.empresa = fmc.empresa " +
                     "                                                                 and fme.revenda = fmc.revenda " +
                     "                                                                     and fme.fatoperacao = fmc.fatoperacao_original) " +
                     "      left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, SITUACAO, " +
                     "                                DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, EMPRESA_VEICULO, VEICULO " +
                     "                            from VEI_PROPOSTA) PRO " +
                     "                                                                     on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA) " +
                     "                                                                     and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA) " +
                     "                                                                     and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO) " +
                     "                                                                    and PRO.SITUACAO <> '8') ");

        // Supplies NOME_FANTASIA. The join columns follow the same ConsiderarRevenda rule as the
        // SELECT and GROUP BY.
        if (ConsiderarRevenda == 0)
          strConsulta.Append(" inner join GER_REVENDA GER " +
                             "   on (FMC.EMPRESA = GER.EMPRESA " +
                             "   and FMC.REVENDA = GER.REVENDA) ");
        else
          strConsulta.Append(" inner join GER_REVENDA GER " +
                             "   on (FMC.EMPRESA_ORIGEM = GER.EMPRESA " +
                             "   and FMC.REVENDA_ORIGEM = GER.REVENDA) ");

        // These joins must stay paired with the SUM columns chosen above. Each letter code goes
        // with one of the optional value columns.
        if (Cortesia != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("C", Cortesia));

        if (Retorno != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("R", Retorno));

        if (TAC != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("T", TAC));

        if (PLUS != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("P", PLUS));

        if (BonusFabrica != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("F", BonusFabrica));

        if (BonusEmplacamento != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlLucroBruto("E", BonusEmplacamento));

        // Both internal-sale joins receive the report's start and end dates, not the comparison
        // dates, and are concatenated into one append.
        if (TransVendaInterna != "")
          strConsulta.Append(ConsultaGerencialUtils.MontaSqlVendaInterna("I", TransVendaInterna,
                                                                          dataInicio, dataFim,
                                                                          Conexao.BancoDados()) +
                             ConsultaGerencialUtils.MontaSqlVendaInterna("A", TransVendaInterna,
                                                                          dataInicio, dataFim,
                                                                          Conexao.BancoDados()));

        // WHERE starts here; every following filter begins with "and", so this clause must stay
        // first.
        strConsulta.Append(@" where FMC.STATUS  = 'F' ");

        // Only the chunk consumed on this pass goes into the filter. The rest stays in
        // empresaRevendaRestante for the next SELECT of the UNION.
        if (empresaRevenda != "")
        {
          ConsultaGerencialUtils _consultaUtils = new ConsultaGerencialUtils();
          if (ConsiderarRevenda != 0)
            strConsulta.Append(@"   and ( " + _consultaUtils.PegaBrirazoRevenda(ref empresaRevendaRestante, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + @")");
          else
            strConsulta.Append(@" and (" + _consultaUtils.PegaBrirazoRevenda(ref empresaRevendaRestante, "FMC.EMPRESA", "FMC.REVENDA") + @")");
        }

        if (PNovoUsado == 0)
          strConsulta.Append(@"   and VEI.NOVO_USADO = 'N'");
        else if (PNovoUsado == 1)
          strConsulta.Append(@"   and VEI.NOVO_USADO = 'U'");

        // ValidaListaIn either returns the list unchanged or throws, so only a well-formed list of
        // quoted or numeric literals reaches the IN.
        if (Familia != "")
          strConsulta.Append(@"   and VMO.FAMILIA IN (" + ValidaListaIn(Familia, nameof(Familia)) + ")");

        // The 'S'/'N' transactions are always included. The second alternative is either the fixed
        // 'E'/'D' pair or the explicit TransDevolucao list. Any row whose TIPO is 'E' is later
        // negated in the reader loop. A null TransDevolucao throws on Length.
        if (TransDevolucao.Length < 1)
          strConsulta.Append(@"   and ((TT.TIPO = 'S'
                                         and TT.SUBTIPO_TRANSACAO = 'N')
                                        or        (TT.TIPO = 'E'
                                        and TT.SUBTIPO_TRANSACAO = 'D')) ");
        else
          strConsulta.Append(@"   and ((TT.TIPO = 'S'
                                         and TT.SUBTIPO_TRANSACAO = 'N')
                                         or        (TT.TIPO_TRANSACAO in (" + ConsultaGerencialUtils.PreparaIn(TransDevolucao) + @")))");

        // GetSqlDataEntrada opens an outer parenthesis that it leaves unclosed, holding the
        // current and comparison ranges. The prior-year range appended next closes it, so all
        // three ranges are ORed inside one group and ANDed with the rest. In period mode within
        // one month, the comparison range is the same days a month earlier; otherwise it runs
        // through whole months via PrimeiroDia and UltimoDia.
        if (ImprimirSomentePeriodo)
        {
          if (dataInicio.Month == dataFim.Month
              && dataInicio.Year == dataFim.Year)
            strConsulta.Append(GetSqlDataEntrada(dataInicio, dataFim, dataInicio.SomaMes(-1), dataFim.SomaMes(-1),
                                                  Conexao.BancoDados()));
          else
            strConsulta.Append(GetSqlDataEntrada(dataInicio, dataFim, dataInicio.SomaMes(-1).PrimeiroDia(),
                                                  dataFim.SomaMes(-1).UltimoDia(), Conexao.BancoDados()));
        }
        else
          strConsulta.Append(GetSqlDataEntrada(dataFim.PrimeiroDia(), dataFim, dataFim.SomaMes(-1).PrimeiroDia(),
                                                dataFim.SomaMes(-1), Conexao.BancoDados()));

        // Third OR range plus the closing parenthesis of the date group; removing it would leave
        // the SQL unbalanced.
        strConsulta.Append(@"   or (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(PrimeiraDataAno, Conexao.BancoDados()) + @" and " + CNPUtils.DataPSql(UltimaDataAno, Conexao.BancoDados()) + @"))");

        if (DeptoVeiculo != "")
          strConsulta.Append(" and FMC.DEPARTAMENTO in (" + ValidaListaIn(DeptoVeiculo, nameof(DeptoVeiculo)) + ")");

        // GROUP BY must list every non-aggregated selected column, including the month expression.
        // Grouping by vehicle, date, contact and FATOPERACAO keeps one row per operation and
        // vehicle, so the reader loop can route each row by its own date.
        if (ConsiderarRevenda != 0)
          strConsulta.Append(GetSqlGroupEmpresaRevenda("FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", ConsultaMes));
        else
          strConsulta.Append(GetSqlGroupEmpresaRevenda("FMC.EMPRESA", "FMC.REVENDA", ConsultaMes));

        if (empresaRevendaRestante != "")
          strConsulta.Append(" UNION ");
      } while (empresaRevendaRestante != "");

      // Added once after all chunks, not per chunk. The company filter here comes from
      // SQLEmpresaRevenda over the whole list. TIPO is fixed to 'S', so these rows are never
      // negated, and contact and FATOPERACAO are zero.
      if (VendaDireta)
      {
        strConsulta.Append(@" union select cast(VEI.EMPRESA as numeric(6)) EMPRESA,
                                           cast(VEI.REVENDA_ORIGEM as numeric(2)) REVENDA,
                                           GER.NOME_FANTASIA,
                                           VEI.NOVO_USADO,
                                           VEI.VEICULO, " + ConsultaMes.ReplaceFirst("FMC.DTA_ENTRADA_SAIDA", "VEI.DTA_VENDA") + @" MESVENDA,
                                          VEI.DTA_VENDA DTA_VENDA,
                                           CAST(0 AS INTEGER),
                                           CAST('S' AS VARCHAR(1)) TIPO, ");

        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) CORTESIA, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) RETORNO, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) TAC, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) PLUS, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) BONUS_FABRICA, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) BONUS_EMPLACAMENTO, ");
        strConsulta.Append("CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA, " +
                           " CAST(SUM(0) AS NUMERIC(13,2)) VAL_VENDA_INTERNA_MA, ");

        // Gross profit here is the sum of active costing lines flagged LUCRO_BRUTO '+' minus those
        // flagged '-'. Management profit is MARGEM_CONTRIBUICAO '+' minus '-' lines whose TIPO is
        // not 'B' or 'C'. COALESCE turns a vehicle with no lines into 0.
        strConsulta.Append(@" Sum(COALESCE(VEI.VAL_PRESENTE_VENDA,0)) VALOR_VENDA_PRES,
                             count(VEI.VEICULO) QUANTIDADE,
                             sum (VEI.VAL_PRESENTE_VENDA) VALOR_VENDA,
                             sum (VEI.VAL_COMPRA) VALOR_CUSTO_HIST, " +
                       "  sum((COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                       "         FROM VEI_VEICULO_CUSTEIO VVC, VEI_FORMULA_LINHA VFL " +
                       "        WHERE VVC.EMPRESA = VEI.EMPRESA " +
                       "          AND VVC.VEICULO = VEI.VEICULO " +
                       "          AND VVC.EMPRESA = VFL.EMPRESA " +
                       "          AND VVC.FORMULA = VFL.FORMULA " +
                       "          AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                       "          AND VFL.LUCRO_BRUTO = '+' " +
                       "          AND VFL.STATUS = 'A' " +
                       "        GROUP BY VVC.EMPRESA, VVC.VEICULO),0) - COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
                       "         FROM VEI_VEICULO_CUSTEIO VVC, VEI_FORMULA_LINHA VFL " +
                       "        WHERE VVC.EMPRESA = VEI.EMPRESA " +
                       "          AND VVC.VEICULO = VEI.VEICULO " +
                       "          AND VVC.EMPRESA = VFL.EMPRESA " +
                       "          AND VVC.FORMULA = VFL.FORMULA " +
                       "          AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
                       "          AND VFL.LUCRO_BRUTO = '-' " +
                       "          AND VFL.STATUS ='A' " +
                       "        GROUP BY VVC.EMPRESA, VVC.VEICULO),0))) LUCRO_BRUTO_V," +
                       "sum((COALESCE((SELECT SUM(VC.VAL_PRESENTE) " +
                       "        FROM VEI_VEICULO_CUSTEIO VC, VEI_FORMULA_LINHA FL " +
                       "       WHERE VC.EMPRESA = VEI.EMPRESA " +
                       "          AND VC.VEICULO = VEI.VEICULO " +
                       "          AND VC.EMPRESA = FL.EMPRESA " +
                       "          AND VC.FORMULA = FL.FORMULA " +
                       "          AND VC.LINHA_FORMULA = FL.LINHA_FORMULA " +
                       "          AND MARGEM_CONTRIBUICAO = '+' " +
                       "          AND TIPO not in ('B','C')),0) - " +
                       " COALESCE((SELECT SUM(VC.VAL_PRESENTE) " +
                       "        FROM VEI_VEICULO_CUSTEIO VC, VEI_FORMULA_LINHA FL " +
                       "       WHERE VC.EMPRESA = VEI.EMPRESA" +
                       "          AND VC.VEICULO = VEI.VEICULO" +
                       "          AND VC.EMPRESA = FL.EMPRESA" +
                       "          AND VC.FORMULA = FL.FORMULA" +
                       "          AND VC.LINHA_FORMULA = FL.LINHA_FORMULA" +
                       "          AND MARGEM_CONTRIBUICAO = '-'" +
                       "          AND TIPO not in ('B','C')),0))) LUCRO_GERENCIAL, " +
                       " CAST(0 AS INTEGER) FATOPERACAO " +
                       " from VEI_VEICULO VEI, " +
                       "      GER_REVENDA GER " +
                       "  where VEI.EMPRESA = GER.EMPRESA " +
                       "  and   VEI.REVENDA_ORIGEM = GER.REVENDA" +
                       "  and   VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL" +
                       "  and   VEI.VENDEDOR_VD IS NOT NULL" +
                       "  and   VEI.TIPO_VENDA IN ('D', 'F')");

        if (empresaRevenda != "" &&
            empresaRevenda != "")
          strConsulta.Append(" and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevenda, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + @")");

        if (PNovoUsado == 0)
          strConsulta.Append(@"   and VEI.NOVO_USADO = 'N'");
        else if (PNovoUsado == 1)
          strConsulta.Append(@"   and VEI.NOVO_USADO = 'U'");

        // Same three-range structure as the invoiced branch, but on VEI.DTA_VENDA. GetSqlDataVenda
        // leaves the group open for the prior-year range below.
        if (ImprimirSomentePeriodo)
        {
          if (dataInicio.Month == dataFim.Month
              && dataInicio.Year == dataFim.Year)
            strConsulta.Append(GetSqlDataVenda(dataInicio, dataFim, dataInicio.SomaMes(-1), dataFim.SomaMes(-1),
                                                Conexao.BancoDados()));
          else
            strConsulta.Append(GetSqlDataVenda(dataInicio, dataFim, dataInicio.SomaMes(-1).PrimeiroDia(),
                                                dataFim.SomaMes(-1).UltimoDia(), Conexao.BancoDados()));
        }
        else
          strConsulta.Append(GetSqlDataVenda(dataFim.PrimeiroDia(), dataFim, dataFim.SomaMes(-1).PrimeiroDia(),
                                              dataFim.SomaMes(-1).UltimoDia(), Conexao.BancoDados()));

        strConsulta.Append(@"   or (VEI.DTA_VENDA between " + CNPUtils.DataPSql(PrimeiraDataAno, Conexao.BancoDados()) + @" and " + CNPUtils.DataPSql(UltimaDataAno, Conexao.BancoDados()) + @"))");

        // Groups by the same month expression as the SELECT, rewritten to VEI.DTA_VENDA, as the
        // database requires.
        strConsulta.Append(" group by VEI.EMPRESA, VEI.REVENDA_ORIGEM, GER.NOME_FANTASIA, VEI.NOVO_USADO, VEI.VEICULO, VEI.DTA_VENDA,  " + ConsultaMes.ReplaceFirst("FMC.DTA_ENTRADA_SAIDA", "VEI.DTA_VENDA"));
      }

      // The whole UNION runs as a single query, and only the first result table is read.
      DataTable dataTable = Conexao.GetInstance().GetData(strConsulta.ToString(), null, false).Tables[0];
      foreach (DataRow row in dataTable.Rows)
      {
        int QuantidadeVendas;
        double ValorVenda, ValorCusto, LucroBrutoV,
               LucroGerencial, ValorVendaPres, ValorCortesia, ValorRetorno, ValorTAC, ValorPLUS,
               ValorBonusFabrica, ValorBonusEmplacamento, VendasInternas, VendasInternasMA;

        // FATOPERACAO, MESVENDA and the sale date are parsed from their string forms, so the same
        // code reads the numeric or text month produced by either database.
        float NumeroContador = (float)row["FATOPERACAO"].ToString().ToFloat();
        DateTime DataVenda = row["DTA_VENDA"].ToString().ToDateTime();
        int MesVenda = row["MESVENDA"].ToString().ToInt();
        string NovoUsado = row["NOVO_USADO"].ToString();

        DataRow _row = tb_emp_rev.Rows.Find(new object[2] { row["EMPRESA"].ToString().ToInt(), row["REVENDA"].ToString().ToInt() });

        if (_row == null)
        {
          _row = tb_emp_rev.NewRow();
          _row["EMPRESA"] = row["EMPRESA"];
          _row["REVENDA"] = row["REVENDA"];

          tb_emp_rev.Rows.Add(_row);
        }

        // Rows of TIPO 'E' enter every accumulator with the opposite sign, so they reduce the
        // totals. For example, QUANTIDADE 1, VALOR_VENDA 50000 and LUCRO_BRUTO_V 45000 give
        // QuantidadeVendas -1 and LucroBrutoV -(50000-45000) = -5000.
        if (row["TIPO"].ToString() == "E")
        {
          QuantidadeVendas = row["QUANTIDADE"].ToString().ToInt() * -1;
          ValorVenda = row["VALOR_VENDA"].ToString().ToFloat() * -1;
          ValorCusto = row["VALOR_CUSTO_HIST"].ToString().ToFloat() * -1;
          ValorVendaPres = row["VALOR_VENDA_PRES"].ToString().ToFloat() * -1;
          VendasInternas = row["VAL_VENDA_INTERNA"].ToString().ToFloat() * -1;
          VendasInternasMA = row["VAL_VENDA_INTERNA_MA"].ToString().ToFloat() * -1;
          ValorCortesia = row["CORTESIA"].ToString().ToFloat() * -1;
          ValorRetorno = row["RETORNO"].ToString().ToFloat() * -1;
          ValorTAC = row["TAC"].ToString().ToFloat() * -1;
          ValorPLUS = row["PLUS"].ToString().ToFloat() * -1;
          ValorBonusFabrica = row["BONUS_FABRICA"].ToString().ToFloat() * -1;
          ValorBonusEmplacamento = row["BONUS_EMPLACAMENTO"].ToString().ToFloat() * -1;
          // The row's LUCRO_BRUTO_V and LUCRO_GERENCIAL columns are subtracted from the sale value
          // and the present sale value to give the profit figures.
          LucroBrutoV = (row["VALOR_VENDA"].ToString().ToFloat() - row["LUCRO_BRUTO_V"].ToString().ToFloat()) * -1;
          LucroGerencial = (row["VALOR_VENDA_PRES"].ToString().ToFloat() - row["LUCRO_GERENCIAL"].ToString().ToFloat()) * -1;
        }
        else
        {
          QuantidadeVendas = row["QUANTIDADE"].ToString().ToInt();
          ValorVenda = row["VALOR_VENDA"].ToString().ToFloat();
          ValorCusto = row["VALOR_CUSTO_HIST"].ToString().ToFloat();
          ValorVendaPres = row["VALOR_VENDA_PRES"].ToString().ToFloat();
          VendasInternas = row["VAL_VENDA_INTERNA"].ToString().ToFloat();
          VendasInternasMA = row["VAL_VENDA_INTERNA_MA"].ToString().ToFloat();
          ValorCortesia = row["CORTESIA"].ToString().ToFloat();
          ValorRetorno = row["RETORNO"].ToString().ToFloat();
          ValorTAC = row["TAC"].ToString().ToFloat();
          ValorPLUS = row["PLUS"].ToString().ToFloat();
          ValorBonusFabrica = row["BONUS_FABRICA"].ToString().ToFloat();
          ValorBonusEmplacamento = row["BONUS_EMPLACAMENTO"].ToString().ToFloat();
          LucroBrutoV = row["VALOR_VENDA"].ToString().ToFloat() - row["LUCRO_BRUTO_V"].ToString().ToFloat();
          LucroGerencial = row["VALOR_VENDA_PRES"].ToString().ToFloat() - row["LUCRO_GERENCIAL"].ToString().ToFloat();
        }

        // Builds the report key from the trimmed company and revenda joined by a dot, for example
        // 1 and 2 give "1.2". DesmontaEmpRev splits it back in the second loop.
        string EmpRev = row["EMPRESA"].ToString().Trim() + "." + row["REVENDA"].ToString().Trim();
        DataRow rowRel = tb_veiculos_empresa.Rows.Find(new object[2] { EmpRev, NovoUsado });
        bool NovaLinha = false;
        if (rowRel == null)
        {
          rowRel = tb_veiculos_empresa.NewRow();
          NovaLinha = true;
        }

        // Label columns are rewritten by every row that lands on the line, so NOME_EMPRESA ends up
        // holding the last row's name.
        rowRel["_ORDEMLINHA"] = "";
        rowRel["EMPRESA_REVENDA"] = EmpRev;
        rowRel["NOVO_USADO"] = NovoUsado;
        rowRel["NOME_EMPRESA"] = row["NOME_FANTASIA"].ToString();
        // Any flag other than "N", including a blank one, is labelled USADOS.
        if (NovoUsado == "N")
          rowRel["DESCR_NOVO_USADO"] = "NOVOS";
        else
          rowRel["DESCR_NOVO_USADO"] = "USADOS";

        // The prior-year test comes first, so a prior-year row never counts toward MES1 or MES2.
        // In period mode, MES1 takes dates from dataInicio to dataFim inclusive and everything
        // else goes to MES2.
        if (ImprimirSomentePeriodo)
        {
          if (DataVenda >= PrimeiraDataAno
               && DataVenda <= UltimaDataAno)
            rowRel["QTD_ANO_ANTERIOR"] = rowRel["QTD_ANO_ANTERIOR"].ToString().ToInt() + QuantidadeVendas;
          else if (DataVenda >= dataInicio
                    && DataVenda <= dataFim)
          {
            rowRel["VALOR_VENDA1"] = rowRel["VALOR_VENDA1"].ToString().ToFloat() + ValorVenda;
            rowRel["VALOR_VENDA_PRES1"] = rowRel["VALOR_VENDA_PRES1"].ToString().ToFloat() + ValorVendaPres;
            rowRel["QTD_MES1"] = rowRel["QTD_MES1"].ToString().ToInt() + QuantidadeVendas;
            // Gross total is sale minus historical cost plus courtesy minus internal sales. For
            // example, 100000 - 90000 + 500 - 1000 = 9500.
            rowRel["LBT_MES1"] = rowRel["LBT_MES1"].ToString().ToFloat() + (ValorVenda - ValorCusto + ValorCortesia - VendasInternas);
            // LBP_MES1 and LUCRO_BRUTO_V_MES1 add the same value. The second loop turns LBP into a
            // per-unit average while LUCRO_BRUTO_V keeps the total for the projection; the same
            // holds for LG and LUCRO_GERENCIAL.
            rowRel["LBP_MES1"] = rowRel["LBP_MES1"].ToString().ToFloat() + LucroBrutoV;
            rowRel["LG_MES1"] = rowRel["LG_MES1"].ToString().ToFloat() + LucroGerencial;
            rowRel["LUCRO_BRUTO_V_MES1"] = rowRel["LUCRO_BRUTO_V_MES1"].ToString().ToFloat() + LucroBrutoV;
            rowRel["LUCRO_GERENCIAL_MES1"] = rowRel["LUCRO_GERENCIAL_MES1"].ToString().ToFloat() + LucroGerencial;

            // Return, TAC, PLUS and bonus values are kept only for the current period; there are
            // no MES2 counterparts.
            rowRel["RETORNO"] = rowRel["RETORNO"].ToString().ToFloat() + ValorRetorno;
            rowRel["TAC"] = rowRel["TAC"].ToString().ToFloat() + ValorTAC;
            rowRel["PLUS"] = rowRel["PLUS"].ToString().ToFloat() + ValorPLUS;
            rowRel["BONUS_FABRICA"] = rowRel["BONUS_FABRICA"].ToString().ToFloat() + ValorBonusFabrica;
            rowRel["BONUS_EMPLACAMENTO"] = rowRel["BONUS_EMPLACAMENTO"].ToString().ToFloat() + ValorBonusEmplacamento;
          }
          else
          {
            rowRel["VALOR_VENDA2"] = rowRel["VALOR_VENDA2"].ToString().ToFloat() + ValorVenda;
            rowRel["VALOR_VENDA_PRES2"] = rowRel["VALOR_VENDA_PRES2"].ToString().ToFloat() + ValorVendaPres;
            rowRel["QTD_MES2"] = rowRel["QTD_MES2"].ToString().ToInt() + QuantidadeVendas;
            // The comparison period subtracts the _MA internal-sale figure instead of the
            // current-period one.
            rowRel["LBT_MES2"] = rowRel["LBT_MES2"].ToString().ToFloat() + (ValorVenda - ValorCusto + ValorCortesia - VendasInternasMA);
            rowRel["LBP_MES2"] = rowRel["LBP_MES2"].ToString().ToFloat() + LucroBrutoV;
            rowRel["LG_MES2"] = rowRel["LG_MES2"].ToString().ToFloat() + LucroGerencial;
            rowRel["LUCRO_BRUTO_V_MES2"] = rowRel["LUCRO_BRUTO_V_MES2"].ToString().ToFloat() + LucroBrutoV;
            rowRel["LUCRO_GERENCIAL_MES2"] = rowRel["LUCRO_GERENCIAL_MES2"].ToString().ToFloat() + LucroGerencial;
          }
        }
        else if (DataVenda >= PrimeiraDataAno
                  && DataVenda <= UltimaDataAno)
          rowRel["QTD_ANO_ANTERIOR"] = rowRel["QTD_ANO_ANTERIOR"].ToString().ToInt() + QuantidadeVendas;
        else if (MesVenda == dataFim.Month)
        {
          rowRel["VALOR_VENDA1"] = rowRel["VALOR_VENDA1"].ToString().ToFloat() + ValorVenda;
          rowRel["VALOR_VENDA_PRES1"] = rowRel["VALOR_VENDA_PRES1"].ToString().ToFloat() + ValorVendaPres;
          rowRel["QTD_MES1"] = rowRel["QTD_MES1"].ToString().ToInt() + QuantidadeVendas;
          rowRel["LBT_MES1"] = rowRel["LBT_MES1"].ToString().ToFloat() + (ValorVenda - ValorCusto + ValorCortesia - VendasInternas);
          rowRel["LBP_MES1"] = rowRel["LBP_MES1"].ToString().ToFloat() + LucroBrutoV;
          rowRel["LG_MES1"] = rowRel["LG_MES1"].ToString().ToFloat() + LucroGerencial;
          rowRel["LUCRO_BRUTO_V_MES1"] = rowRel["LUCRO_BRUTO_V_MES1"].ToString().ToFloat() + LucroBrutoV;
          rowRel["LUCRO_GERENCIAL_MES1"] = rowRel["LUCRO_GERENCIAL_MES1"].ToString().ToFloat() + LucroGerencial;

          rowRel["RETORNO"] = rowRel["RETORNO"].ToString().ToFloat() + ValorRetorno;
          rowRel["TAC"] = rowRel["TAC"].ToString().ToFloat() + ValorTAC;
          rowRel["PLUS"] = rowRel["PLUS"].ToString().ToFloat() + ValorPLUS;
          rowRel["BONUS_FABRICA"] = rowRel["BONUS_FABRICA"].ToString().ToFloat() + ValorBonusFabrica;
          rowRel["BONUS_EMPLACAMENTO"] = rowRel["BONUS_EMPLACAMENTO"].ToString().ToFloat() + ValorBonusEmplacamento;
        }
        else
        {
          rowRel["VALOR_VENDA2"] = rowRel["VALOR_VENDA2"].ToString().ToFloat() + ValorVenda;
          rowRel["VALOR_VENDA_PRES2"] = rowRel["VALOR_VENDA_PRES2"].ToString().ToFloat() + ValorVendaPres;
          rowRel["QTD_MES2"] = rowRel["QTD_MES2"].ToString().ToInt() + QuantidadeVendas;
          rowRel["LBT_MES2"] = rowRel["LBT_MES2"].ToString().ToFloat() + (ValorVenda - ValorCusto + ValorCortesia - VendasInternasMA);
          rowRel["LBP_MES2"] = rowRel["LBP_MES2"].ToString().ToFloat() + LucroBrutoV;
          rowRel["LG_MES2"] = rowRel["LG_MES2"].ToString().ToFloat() + LucroGerencial;
          rowRel["LUCRO_BRUTO_V_MES2"] = rowRel["LUCRO_BRUTO_V_MES2"].ToString().ToFloat() + LucroBrutoV;
          rowRel["LUCRO_GERENCIAL_MES2"] = rowRel["LUCRO_GERENCIAL_MES2"].ToString().ToFloat() + LucroGerencial;
        }

        // A new row is added only after its key columns are filled. A row that was already found
        // is updated in place.
        if (NovaLinha)
          tb_veiculos_empresa.Rows.Add(rowRel);
      }

      foreach (DataRow row in tb_veiculos_empresa.Rows)
      {
        // Requiring a positive count avoids division by zero. A net zero or negative quantity,
        // possible after 'E' rows, sets the per-unit values to 0. For example, LBT_MES1 30000 with
        // QTD_MES1 3 gives LBU_MES1 10000.
        if (row["QTD_MES1"].ToString().ToInt() > 0)
        {
          row["LBU_MES1"] = row["LBT_MES1"].ToString().ToFloat() / row["QTD_MES1"].ToString().ToInt();
          row["LBP_MES1"] = row["LBP_MES1"].ToString().ToFloat() / row["QTD_MES1"].ToString().ToInt();
          // LBP and LG are overwritten in place, so after this loop they hold per-unit values, not
          // totals.
          row["LG_MES1"] = (row["LG_MES1"].ToString().ToFloat() / row["QTD_MES1"].ToString().ToInt());
        }
        else
        {
          row["LBU_MES1"] = 0;
          row["LBP_MES1"] = 0;
          row["LG_MES1"] = 0;
        }

        if (row["QTD_MES2"].ToString().ToInt() > 0)
        {
          row["LBU_MES2"] = row["LBT_MES2"].ToString().ToFloat() / row["QTD_MES2"].ToString().ToInt();
          row["LBP_MES2"] = row["LBP_MES2"].ToString().ToFloat() / row["QTD_MES2"].ToString().ToInt();
          row["LG_MES2"] = (row["LG_MES2"].ToString().ToFloat() / row["QTD_MES2"].ToString().ToInt());
        }
        else
        {
          row["LBU_MES2"] = 0;
          row["LBP_MES2"] = 0;
          row["LG_MES2"] = 0;
        }

        int _empresa, _revenda;
        GeralUtils _geralUtils = new GeralUtils();
        _geralUtils.DesmontaEmpRev(row["EMPRESA_REVENDA"].ToString(), out _empresa, out _revenda);
        // Working days come from GerCalendario for this line's company and revenda, with dataFim
        // as reference. The two out values feed the daily averages below.
        new GerCalendario().DiasUteisPeriodo(_empresa, _revenda, dataFim, out DiasUteisMes, out DiasUteisPeriodo);

        row["DIAS_UTEIS_MES"] = DiasUteisMes;
        row["DIAS_UTEIS_PERIODO"] = DiasUteisPeriodo;

        // Any nonzero count is projected, including a negative net. For example, 12 sales over 8
        // working days gives MEDIA_QTD 1.5, and 20 working days in the month gives PROJ_QTD 30.
        if (row["QTD_MES1"].ToString().ToInt() != 0
           && DiasUteisPeriodo > 0)
        {
          row["MEDIA_QTD"] = Math.Round(row["QTD_MES1"].ToString().ToInt() / DiasUteisPeriodo, 2);
          row["PROJ_QTD"] = Math.Round(row["MEDIA_QTD"].ToString().ToFloat() * DiasUteisMes, 2);
        }
        else
        {
          row["MEDIA_QTD"] = 0;
          row["PROJ_QTD"] = 0;
        }

        // Current-period gross total plus return, TAC, PLUS and both bonuses. All these columns
        // are filled only for MES1.
        double LucroBruto = row["LBT_MES1"].ToString().ToFloat()
                             + row["RETORNO"].ToString().ToFloat()
                             + row["TAC"].ToString().ToFloat()
                             + row["PLUS"].ToString().ToFloat()
                             + row["BONUS_FABRICA"].ToString().ToFloat()
                             + row["BONUS_EMPLACAMENTO"].ToString().ToFloat();

        row["LUCRO_BRUTO_FI"] = LucroBruto;
        // Near-zero values within 0.000001 are treated as zero. The daily mean is rounded before
        // scaling, for example 16000 / 8 = 2000 per day, times 20 days gives PROJ_LB 40000.
        if (!LucroBruto.IsEqual(0, 0.000001f) && DiasUteisPeriodo > 0)
        {
          double MediaDiaria = Math.Round((LucroBruto / DiasUteisPeriodo), 2);
          row["PROJ_LB"] = Math.Round(MediaDiaria * DiasUteisMes, 2);
        }
        else
        {
          row["PROJ_LB"] = 0;
        }

        // Uses the total LUCRO_GERENCIAL_MES1, not LG_MES1, which by now is a per-unit value.
        if (!row["LUCRO_GERENCIAL_MES1"].ToString().ToFloat().IsEqual(0, 0.000001f) && DiasUteisPeriodo > 0)
        {
          double MediaDiaria = Math.Round((row["LUCRO_GERENCIAL_MES1"].ToString().ToFloat()) / DiasUteisPeriodo, 2);
          row["PROJ_LG"] = Math.Round(MediaDiaria * DiasUteisMes, 2);
        }
        else
        {
          row["PROJ_LG"] = 0;
        }

        // Projects from the total LUCRO_BRUTO_V_MES1 kept alongside the per-unit LBP_MES1.
        if (!row["LUCRO_BRUTO_V_MES1"].ToString().ToFloat().IsEqual(0, 0.000001f) && DiasUteisPeriodo > 0)
        {
          double MediaDiaria = Math.Round((row["LUCRO_BRUTO_V_MES1"].ToString().ToFloat()) / DiasUteisPeriodo, 2);
          row["PROJ_LBP"] = Math.Round(MediaDiaria * DiasUteisMes, 2);
        }
        else
        {
          row["PROJ_LBP"] = 0;
        }

        // Percentage of management profit over present sale value, for example 5000 / 100000 * 100
        // = 5. Either side near zero gives 0.
        if (!row["LUCRO_GERENCIAL_MES1"].ToString().ToFloat().IsEqual(0, 0.000001f) && !row["VALOR_VENDA_PRES1"].ToString().ToFloat().IsEqual(0, 0.000001f))
          row["PER_LUCRO_GERENCIAL_MES1"] = (row["LUCRO_GERENCIAL_MES1"].ToString().ToFloat() / row["VALOR_VENDA_PRES1"].ToString().ToFloat()) * 100;
        else
          row["PER_LUCRO_GERENCIAL_MES1"] = 0;

        if (!row["LUCRO_GERENCIAL_MES2"].ToString().ToFloat().IsEqual(0, 0.000001f) && !row["VALOR_VENDA_PRES2"].ToString().ToFloat().IsEqual(0, 0.000001f))
          row["PER_LUCRO_GERENCIAL_MES2"] = (row["LUCRO_GERENCIAL_MES2"].ToString().ToFloat() / row["VALOR_VENDA_PRES2"].ToString().ToFloat()) * 100;
        else
          row["PER_LUCRO_GERENCIAL_MES2"] = 0;

        // The period argument is the zero-padded month followed by the year of dataFim, for
        // example month 3 becomes "03" followed by the four-digit year. Both department lists are
        // passed, along with the line's new/used flag.
        double Despesa = new GerObjetivoDepartamento().BuscaObjetivoDepartamento(row["NOVO_USADO"].ToString(), row["EMPRESA_REVENDA"].ToString(), dataFim.Month.ToString().PadLeft(2, '0') + dataFim.Year, DeptoVeiculosNovos, DeptoVeiculosUsados);
        row["DESPESA"] = Despesa;
        double TotalProj = 0;
        // 0 selects PROJ_LB, 1 selects PROJ_LG and 2 selects PROJ_LBP. Any other value leaves
        // TotalProj at 0, so RESULTADO becomes the negated expense.
        switch (LucroResultado)
        {
          case 0:
            TotalProj = row["PROJ_LB"].ToString().ToFloat();
            break;
          case 1:
            TotalProj = row["PROJ_LG"].ToString().ToFloat();
            break;
          case 2:
            TotalProj = row["PROJ_LBP"].ToString().ToFloat();
            break;
        }
        row["RESULTADO"] = TotalProj - Despesa;
      }

      return tb_veiculos_empresa;
    }

    /// <summary>
    /// Returns "and ((first range) or (second range)" with the outer parenthesis left open. The
    /// caller must append the prior-year range and the closing parenthesis.
    /// </summary>
    private static string GetSqlDataVenda(DateTime data1, DateTime data2, DateTime data3, DateTime data4, string BancoDados)
    {
      return "and ((VEI.DTA_VENDA between " + CNPUtils.DataPSql(data1, BancoDados) + @" and " + CNPUtils.DataPSql(data2, BancoDados) + @")"
            + @"  or (VEI.DTA_VENDA between " + CNPUtils.DataPSql(data3, BancoDados) + @" and " + CNPUtils.DataPSql(data4, BancoDados) + @")";
    }
    /// <summary>
    /// Same shape as GetSqlDataVenda but on FMC.DTA_ENTRADA_SAIDA, and equally left open for the
    /// caller to close.
    /// </summary>
    private static string GetSqlDataEntrada(DateTime data1, DateTime data2, DateTime data3, DateTime data4, string BancoDados)
    {
      return "and((FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data1, BancoDados) + @" and " + CNPUtils.DataPSql(data2, BancoDados) + @")"
             + @"  or (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(data3, BancoDados) + @" and " + CNPUtils.DataPSql(data4, BancoDados) + @")";
    }

    /// <summary>
    /// Starts every invoiced SELECT of the UNION. The numeric(6) and numeric(2) casts match those
    /// in the direct-sale SELECT so the UNION columns line up.
    /// </summary>
    private static string GetSqlCastEmpresaRevenda(string empresa, string revenda)
    {
      return $"select cast({empresa} as numeric(6)) EMPRESA, \n                    cast({revenda} as numeric(2)) REVENDA, ";
    }

    /// <summary>
    /// Accepts one or more comma-separated literals, each either a single-quoted string with quotes
    /// doubled inside or an optionally signed number with optional decimals, with spaces around
    /// items. For example "'A','B''C'" and "1, -2.5" pass, while "A" or "1,,2" throw
    /// ArgumentException naming the parameter.
    /// </summary>
    private static string ValidaListaIn(string lista, string nome)
    {
      const string literal = @"(?:'(?:[^']|'')*'|[+-]?\d+(?:\.\d+)?)";
      if (!Regex.IsMatch(lista, @"^\s*" + literal + @"\s*(?:,\s*" + literal + @"\s*)*\z"))
        throw new ArgumentException("Lista de valores inválida.", nome);
      return lista;
    }

    /// <summary>
    /// The trailing comma and space let the next appended column follow directly.
    /// </summary>
    private static string GetSqlCastValue(string value, string name)
    {
      return $"CAST({value} AS NUMERIC(13,2)) {name}, ";
    }

    /// <summary>
    /// ConsultaMes is appended after a comma with none after it, so it must be the last GROUP BY
    /// item.
    /// </summary>
    private static string GetSqlGroupEmpresaRevenda(string empresa, string revenda, string ConsultaMes)
    {
      return $"group by {empresa}, {revenda}, GER.NOME_FANTASIA, VEI.NOVO_USADO, VEI.VEICULO, TT.TIPO, FMC.DTA_ENTRADA_SAIDA, FMC.CONTATO, FMC.FATOPERACAO," + ConsultaMes;
    }
  }
}

/*
 * Maintains the supplier lead-time table (TOY_FORNECEDOR_TEMPO_ENTREGA), keyed by empresa, revenda
 * and fornecedor, and derives its lead-time figures from purchase history.
 * RetornaListaFornecedorTempoEntrega builds one row per received order with the day count between
 * order and receipt. It then flags with "S" the most frequent day counts until they cover at least
 * half of the orders. CalculaTempoEntrega reads only the flagged rows to get the highest, the mean
 * and their difference. AtualizaFornecedorTempoEntrega and GeraPlanilhaExcel consume that same
 * list, so it must come from RetornaListaFornecedorTempoEntrega (or carry equivalent flags) before
 * either is called.
 */
#nullable disable
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DTO = MelveLin.DTO.Models.Fabrica;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Module that mixes plain table access (region Banco), lead-time calculation and spreadsheet
    /// output (region Serviço), and lookups used by other calculations (region Utils).
    /// </summary>
    public class ToyFornecedorTempoEntregaModulo : BaseModulo
    {
        #region Banco
        /// <summary>
        /// Lists every row for the empresa/revenda with the supplier name. The inner join means a
        /// row whose FORNECEDOR has no FAT_CLIENTE match is left out of the result.
        /// </summary>
        public List<ToyFornecedorTempoEntregaDetalheModel> GetToyFornecedorTempoEntrega(int empresa, int revenda)
        {
            string WHERE = $"select  TFTE.EMPRESA as empresa, \n" +
                           $"                                    TFTE.REVENDA as revenda, \n" +
                           $"                                    TFTE.FORNECEDOR as fornecedor,\n" +
                           $"                                    TFTE.FREQUENCIA_PEDIDO as frequenciaPedido,\n" +
                           $"                                    TFTE.TEMPO_ENTREGA as tempoEntrega,\n" +
                           $"                                    TFTE.ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe,\n" +
                           $"                                    FC.NOME as nomeFornecedor\n" +
                           $"                               from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE\n" +
                           $"                               INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = TFTE.FORNECEDOR \n" +
                           $"                              where EMPRESA = {empresa} and REVENDA = {revenda}";
            // Goes through Conexao.GetInstance() with the values already inlined in the SQL,
            // unlike GetToyFornecedorTempoEntregaCod, which passes bind values.
            return Conexao.GetInstance().ObterLista<ToyFornecedorTempoEntregaDetalheModel>(WHERE);
        }

        /// <summary>
        /// Fetches the single row for one supplier, without the supplier name, using :empresa,
        /// :revenda and :fornecedor bound from the anonymous object.
        /// </summary>
        public ToyFornecedorTempoEntregaModel GetToyFornecedorTempoEntregaCod(int empresa, int revenda, int fornecedor)
        {
            string where = "select  EMPRESA as empresa, \n" +
                           "                                    REVENDA as revenda, \n" +
                           "                                    FORNECEDOR as fornecedor,\n" +
                           "                                    FREQUENCIA_PEDIDO as frequenciaPedido,\n" +
                           "                                    TEMPO_ENTREGA as tempoEntrega,\n" +
                           "                                    ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe\n" +
                           "                               from TOY_FORNECEDOR_TEMPO_ENTREGA\n" +
                           "                              where EMPRESA = :empresa\n" +
                           "                                and REVENDA = :revenda\n" + 
                           "                                and FORNECEDOR = :fornecedor";
            // The anonymous object's property names must match the :empresa, :revenda and
            // :fornecedor markers in the SQL.
            return base.DbContext.Obter<ToyFornecedorTempoEntregaModel>(where, new { empresa, revenda, fornecedor });
        }

        /// <summary>
        /// Inserts one row; the bind markers are filled from the model's properties, so their names
        /// must match the model's members.
        /// </summary>
        public void PostToyFornecedorTempoEntrega(ToyFornecedorTempoEntregaModel fornecedorTempoEntrega)
        {
            string where = "insert into TOY_FORNECEDOR_TEMPO_ENTREGA \n" +
                           "                            (EMPRESA, REVENDA, FORNECEDOR, FREQUENCIA_PEDIDO, TEMPO_ENTREGA, ESTOQUE_SEGURANCA_TE) values\n" +
                           "                            (:empresa, :revenda, :fornecedor, :frequenciaPedido, :tempoEntrega, :estoqueSegurancaTe)";
            Conexao.GetInstance().Execute(where, fornecedorTempoEntrega);
        }

        /// <summary>
        /// Updates the row found by the old supplier code, and can also change FORNECEDOR itself,
        /// so the key may move to a new supplier. The new values, empresa and revenda come from the
        /// model; fornecedorAntigo only selects the row.
        /// </summary>
        public void PutToyFornecedorTempoEntrega(ToyFornecedorTempoEntregaModel fornecedorTempoEntrega, int fornecedorAntigo)
        {
            string where = $"update TOY_FORNECEDOR_TEMPO_ENTREGA set FORNECEDOR = :fornecedor,\n" +
                           $"                                                                    FREQUENCIA_PEDIDO = :frequenciaPedido,\n" +
                           $"                                                                    TEMPO_ENTREGA = :tempoEntrega,\n" +
                           $"                                                                    ESTOQUE_SEGURANCA_TE = :estoqueSegurancaTe\n" +
                           $"                             where EMPRESA = :empresa and REVENDA = :revenda and FORNECEDOR = {fornecedorAntigo}";
            Conexao.GetInstance().Execute(where, fornecedorTempoEntrega);
        }

        /// <summary>
        /// Removes the single row for empresa, revenda and fornecedorAntigo through ManipulasiData,
        /// which takes no bind object.
        /// </summary>
        public void DeleteToyFornecedorTempoEntrega(int empresa, int revenda, int fornecedorAntigo)
        {
            string where = $"delete from TOY_FORNECEDOR_TEMPO_ENTREGA \n" +
                           $"                             where EMPRESA = {empresa} and REVENDA = {revenda} and FORNECEDOR = {fornecedorAntigo}";
            Conexao.GetInstance().ManipulasiData(where);
        }

        /// <summary>
        /// Existence check for a supplier row, for example before choosing between the insert and
        /// update methods above.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int fornecedor)
        {
            string where = $"select  EMPRESA as empresa, \n" +
                           $"                                    REVENDA as revenda, \n" +
                           $"                                    FORNECEDOR as fornecedor,\n" +
                           $"                                    FREQUENCIA_PEDIDO as frequenciaPedido,\n" +
                           $"                                    TEMPO_ENTREGA as tempoEntrega,\n" +
                           $"                                    ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe\n" +
                           $"                               from TOY_FORNECEDOR_TEMPO_ENTREGA\n" +
                           $"                              where EMPRESA = {empresa} and REVENDA = {revenda} and FORNECEDOR = {fornecedor}";
            // Returns true only when Obter gives back a non-null model.
            return Conexao.GetInstance().Obter<ToyFornecedorTempoEntregaModel>(where) != null;
        }
        #endregion Banco

        #region Serviço
        /// <summary>
        /// Builds the per-order lead-time list for one supplier within periodoSemanas and flags the
        /// rows that feed the averages. On an empty result the list stays empty, and every later
        /// step (grouping, CalculaTempoEntrega) yields nothing or zeros without dividing by zero.
        /// </summary>
        public List<FornecedorTempoEntrega> RetornaListaFornecedorTempoEntrega(int empresa, int revenda, int fornecedor, PeriodoSemanas periodoSemanas)
        {
            // Written by DiasUteisPeriodoIniFim through its out parameter on each row.
            int tempoEntrega = 0;
            List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega = new List<FornecedorTempoEntrega>();
            GerCalendario gerCalendario = new GerCalendario();

            // Passed to CNPUtils.DataPSql so that the period bounds are rendered as date literals
            // for the database in use.
            string BancoDados = Conexao.BancoDados();

            // Two receipt sources are combined with union all: TOY_NOTAS_SISDIA purchases ('C')
            // and FAT_MOVIMENTO entries (type 'E', subtype 'N'). Both are limited to orders with
            // TIPO_PEDIDO_SELROZO = '3', to this supplier, and to receipts dated inside the
            // period. Each branch groups by order, order date and receipt date, so one branch
            // yields one row per such combination. union all keeps a combination that appears in
            // both branches twice. Order by 1,2,3 sorts by order, order date, then receipt date.
            string sqlTempoEntrega = $"select PP.PEDIDO as pedidoCompra,\n" +
                                     $"                                   PP.DTA_EMISSAO as dataPedido,\n" +
                                     $"                                   TNS.DATA_HORA_TRANSACAO as dataRecebimento\n" +
                                     $"                              from TOY_NOTAS_SISDIA TNS\n" +
                                     $"                             inner join PEC_PEDIDO PP on(PP.EMPRESA = TNS.EMPRESA\n" +
                                     $"                                                     and PP.REVENDA = TNS.REVENDA\n" +
                                     $"                                                     and PP.PEDIDO = TNS.PEDIDO_COMPRA)\n" +
                                     $"                             where TNS.EMPRESA = {empresa}\n" +
                                     $"                               and TNS.REVENDA = {revenda}\n" +
                                     $"                               and TNS.DATA_HORA_TRANSACAO between {CNPUtils.DataPSql(periodoSemanas.dataIni, BancoDados)}\n" +
                                     $"                                                               and {CNPUtils.DataPSql(periodoSemanas.dataFim, BancoDados)}\n" +
                                     $"                               and TNS.VENDA_COMPRA = 'C'\n" +
                                     $"                               and TNS.FORNECEDOR = {fornecedor}\n" +
                                     $"                               and PP.TIPO_PEDIDO_SELROZO = '3'\n" +
                                     $"                             group by PP.PEDIDO,PP.DTA_EMISSAO,TNS.DATA_HORA_TRANSACAO\n" +
                                     $"                            union all\n" +
                                     $"                            select PP.PEDIDO as pedidoCompra,\n" +
                                     $"                                   PP.DTA_EMISSAO as dataPedido,\n" +
                                     $"                                   FMC.DTA_ENTRADA_SAIDA as dataRecebimento\n" +
                                     $"                              from FAT_MOVIMENTO_CAPA FMC\n" +
                                     $"                             inner join FAT_MOVIMENTO_ITEM FMI on (FMI.EMPRESA = FMC.EMPRESA\n" +
                                     $"                                                               and FMI.REVENDA = FMC.REVENDA\n" +
                                     $"                                                               and FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL\n" +
                                     $"                                                               and FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL\n" +
                                     $"                                                               and FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO\n" +
                                     $"                                                               and FMI.CONTADOR = FMC.CONTADOR)\n" +
                                     $"                             inner join PEC_PEDIDO PP on(PP.EMPRESA = FMI.EMPRESA\n" +
                                     $"                                                     and PP.REVENDA = FMI.REVENDA_PEDIDO\n" +
                                     $"                                                     and PP.PEDIDO = FMI.PEDIDO)\n" +
                                     $"                             inner join FAT_TIPO_TRANSACAO FTT on(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)\n" +
                                     $"                             where FMC.EMPRESA = {empresa}\n" +
                                     $"                               and FMC.REVENDA = {revenda}\n" +
                                     $"                               and FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataPSql(periodoSemanas.dataIni, BancoDados)}\n" +
                                     $"                                                             and {CNPUtils.DataPSql(periodoSemanas.dataFim, BancoDados)}\n" +
                                     $"                               and FTT.TIPO = 'E'\n" +
                                     $"                               and FTT.SUBTIPO_TRANSACAO = 'N'\n" +
                                     $"                               and PP.TIPO_PEDIDO_SELROZO = '3'\n" +
                                     $"                               and FMC.CLIENTE = {fornecedor}\n" +
                                     $"                             group by PP.PEDIDO,PP.DTA_EMISSAO,FMC.DTA_ENTRADA_SAIDA\n" +
                                     $"                             order by 1,2,3";

            // Reads the first table of the returned DataSet; each row becomes one list entry.
            foreach (DataRow lista in Conexao.GetInstance().GetData(sqlTempoEntrega, null).Tables[0].Rows)
            {
                // Both dates pass through their string form into ToDateTime, and later they are
                // written out as dd/MM/yyyy text.
                DateTime DataPedido = lista["dataPedido"].ToString().ToDateTime();
                DateTime DataEntrega = lista["dataRecebimento"].ToString().ToDateTime();
                // tempoEntrega is set by the call and read right after it, so each row stores
                // the working-day count computed for its own order and receipt dates.
                gerCalendario.DiasUteisPeriodoIniFim(empresa, revenda, DataPedido, DataEntrega, out tempoEntrega);
                // Every entry starts flagged "N"; only the frequency pass below switches some of
                // them to "S".
                ListaFornecedorTempoEntrega.Add(new FornecedorTempoEntrega(lista["pedidoCompra"].ToString(),
                                                                           DataPedido.ToString("dd/MM/yyyy"),
                                                                           DataEntrega.ToString("dd/MM/yyyy"),
                                                                           tempoEntrega,
                                                                           "N"));
            }

            // Total order count, the denominator of the coverage percentage below.
            var qtd = ListaFornecedorTempoEntrega.Count;
            var AcumPorc = 0;
            
            // Groups the entries by day count and walks the groups from most to least frequent.
            // Ties are broken by the larger day count first. Example with 10 orders: 5 days ×4, 7
            // days ×3, 3 days ×3. The 5-day group gives 40%, which is under 50, so the loop
            // continues. The 7-day group comes before the 3-day group on the tie and reaches 70%,
            // so the loop stops. The 5 and 7-day orders are flagged; the 3-day orders stay "N".
            foreach (var linha in(ListaFornecedorTempoEntrega.GroupBy(AuxDiasEntrega => AuxDiasEntrega.tempoEntrega)
                                                    .Select(AuxDiasEntrega => new { tempoEntrega = AuxDiasEntrega.Key,
                                                                                    quantidade = AuxDiasEntrega.Count()})
                                                    .OrderByDescending(lista => lista.quantidade)
                                                    .ThenByDescending(lista => lista.tempoEntrega)
                                                    .ToList()))
            {
                // The Select lambda only runs because ToList forces it. It sets simNao to "S" on
                // every entry in the current group, since the list holds references to those
                // entries. Dropping ToList would leave all flags at "N".
                ListaFornecedorTempoEntrega.Where(v => v.tempoEntrega == linha.tempoEntrega).Select(v => { v.simNao = "S"; return v; }).ToList();
                AcumPorc += linha.quantidade;
                // The group that crosses 50% is flagged before the break, so the flagged set
                // always covers at least half of the orders when the list is non-empty.
                if (Math.Round((AcumPorc * 100.0) / qtd, 2) >= 50)
                {
                    break;
                }
            }
            return ListaFornecedorTempoEntrega;
        }

        /// <summary>
        /// Recomputes the figures from the flagged entries and stores them on the existing row for
        /// this supplier. It only updates; no row is inserted when none exists.
        /// </summary>
        public void AtualizaFornecedorTempoEntrega(int empresa, int revenda, int fornecedor, List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega)
        {
            int tempoEntregaMedio, tempoEntregaMaior;
            string sqlWhere;

            // The out arguments are positional: the discarded first one is the maximum,
            // tempoEntregaMedio receives the mean, and the local named tempoEntregaMaior receives
            // the third output, maximum minus mean. So ESTOQUE_SEGURANCA_TE stores that
            // difference. With the 5/7-day example: TEMPO_ENTREGA = 5 and ESTOQUE_SEGURANCA_TE =
            // 2.
            CalculaTempoEntrega(ListaFornecedorTempoEntrega, out _, out tempoEntregaMedio, out tempoEntregaMaior);
            sqlWhere = $"update TOY_FORNECEDOR_TEMPO_ENTREGA\n" +
                       $"                               set TEMPO_ENTREGA = {tempoEntregaMedio},\n" +
                       $"                                   ESTOQUE_SEGURANCA_TE = {tempoEntregaMaior}\n" +
                       $"                             where EMPRESA = {empresa} and REVENDA = {revenda} and FORNECEDOR = {fornecedor}";
            Conexao.GetInstance().ManipulasiData(sqlWhere);
        }

        #region Geração Excel
        /// <summary>
        /// Fills the PARAMETRIZACAO_TEMPO_DE_ENTREGA template with one row per order, followed by
        /// three summary rows. With tipoGeracao "A", each row also gets the day count and flag
        /// columns, and the summary rows carry their values. Any other value writes only order,
        /// order date and receipt date, plus bare summary labels.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega, string tipoGeracao)
        {
            #region Variáveis
            CarregaPlanilhaExcel cargaexcel = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> informacao = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel retornaExcel = new RetornaPlanilhaExcel();
            ToyArquivoTemplateModulo templateModulo = new ToyArquivoTemplateModulo();
            int LinhaPosicao = 3 /*--Posição inicial de Informação a ser gravada*/;
            int ColunaPosicao = 1 /*--Posição inicial de Informação a ser gravada*/;
            int tempoEntregaMaior, tempoEntregaMedio, estoqueSegurancaTempoEntrega;
            #endregion Variáveis

            // Each entry takes one sheet row. Columns run 1 to 3, or 1 to 5 for "A". The column is
            // reset to 1 and the row is advanced after each entry.
            foreach (FornecedorTempoEntrega fornecedorTempoEntrega in ListaFornecedorTempoEntrega)
            {
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, ColunaPosicao, fornecedorTempoEntrega.pedidoCompra.ToString(), 0));
                ColunaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, ColunaPosicao, fornecedorTempoEntrega.dataPedido.ToString(), 0));
                ColunaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, ColunaPosicao, fornecedorTempoEntrega.dataRecebimento.ToString(), 0));

                //Só temos essas colunas para gerar na parte de parametrização dos dias de entrega
                if (tipoGeracao == "A")
                {
                    ColunaPosicao++;
                    informacao.Add(new InformacaoPlanilha(LinhaPosicao, ColunaPosicao, fornecedorTempoEntrega.tempoEntrega.ToString(), 0));
                    ColunaPosicao++;
                    // Flagged entries print as a blank cell and unflagged ones print their flag
                    // ("N"), so the sheet marks the orders left out of the averages.
                    informacao.Add(new InformacaoPlanilha(LinhaPosicao, ColunaPosicao, fornecedorTempoEntrega.simNao.ToString() == "S" ? " " : fornecedorTempoEntrega.simNao.ToString(), 0));
                }
                ColunaPosicao = 1;
                LinhaPosicao++;
            }

            // Here the out order matches the signature (maximum, mean, difference), unlike the
            // call in AtualizaFornecedorTempoEntrega.
            CalculaTempoEntrega(ListaFornecedorTempoEntrega, out tempoEntregaMaior, out tempoEntregaMedio, out estoqueSegurancaTempoEntrega);
            // Summary rows begin right below the last order row, so with n orders they occupy rows
            // 3+n to 5+n.
            if (tipoGeracao != "A")
            {
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "LT Medio", 0));
                LinhaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "LT Maximo", 0));
                LinhaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "SSlt", 0));
            }
            else
            {
                // Values go in column 4, the receipt-date column, next to the labels in column 1.
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "LT Medio", 0));
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 4, tempoEntregaMedio.ToString(), 0));
                LinhaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "LT Maximo", 0));
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 4, tempoEntregaMaior.ToString(), 0));
                LinhaPosicao++;
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 1, "SSlt", 0));
                informacao.Add(new InformacaoPlanilha(LinhaPosicao, 4, estoqueSegurancaTempoEntrega.ToString(), 0));
            }

            // The output name and the template lookup both come from the same ToyTemplate
            // constant.
            retornaExcel.nomeArquivo = ToyTemplate.PARAMETRIZACAO_TEMPO_DE_ENTREGA + ".xls";
            retornaExcel.arquivoExcel = cargaexcel.GerarArquivo(templateModulo.GetToyArquivoTemplate(ToyTemplate.PARAMETRIZACAO_TEMPO_DE_ENTREGA.ToString()), informacao);

            return retornaExcel;
        }
        #endregion Geração Excel

        #region Calculo Tempo Entrega e Indicador Recebimento
        /// <summary>
        /// Uses only entries flagged "S". It gives the largest day count, the integer mean
        /// (truncated), and the largest minus the mean. Example: flagged counts 5,5,5,5,7,7,7 give
        /// a total of 41 over 7, so the mean is 5, the maximum is 7 and the difference is 2. With
        /// no flagged entries all three outputs are 0.
        /// </summary>
        public void CalculaTempoEntrega(List<FornecedorTempoEntrega> ListaFornecedorTempoEntrega, out int tempoEntregaMaior, out int tempoEntregaMedio, out int estoqueSegurancaTempoEntrega)
        {
            int tempoEntregaTotal = 0;
            int tempoEntregaQTD = 0;
            // Starts at 0, so the maximum is 0 when nothing is flagged, and a flagged count of 0
            // or less never raises it.
            tempoEntregaMaior = 0;

            foreach (FornecedorTempoEntrega fornecedorTempoEntrega in ListaFornecedorTempoEntrega)
            {
                if (fornecedorTempoEntrega.simNao == "S")
                {
                    tempoEntregaQTD++;
                    tempoEntregaTotal += fornecedorTempoEntrega.tempoEntrega;
                    if (fornecedorTempoEntrega.tempoEntrega > tempoEntregaMaior)
                    {
                        tempoEntregaMaior = fornecedorTempoEntrega.tempoEntrega;
                    }
                }
            }
            // Guards the division: a zero count, or a zero total, leaves the mean at 0.
            if (tempoEntregaTotal > 0 && tempoEntregaQTD > 0)
            {
                tempoEntregaMedio = tempoEntregaTotal / tempoEntregaQTD;
            }
            else
            {
                tempoEntregaMedio = 0;
            }
            // Never negative when flagged counts are non-negative, because the mean cannot exceed
            // the maximum.
            estoqueSegurancaTempoEntrega = tempoEntregaMaior - tempoEntregaMedio;
        }
        #endregion Calculo Tempo Entrega e Indicador Recebimento
        #endregion Serviço

        #region Utils
        /// <summary>
        /// Returns true only when PEC_PARAMETRO for the empresa/revenda has a non-blank
        /// CATEGORIA_FORNEC_MONTADORA_TOY and the supplier's FAT_CLIENTE row has that same
        /// category. A missing parameter row or a blank value returns false.
        /// </summary>
        public bool VerificaFornecedorMontadora(int empresa, int revenda, int fornecedor)
        {
            string sqlWhere = $"select PP.CATEGORIA_FORNEC_MONTADORA_TOY as categoria\n" +
                              $"                              from PEC_PARAMETRO PP\n" +
                              $"                             where PP.EMPRESA = {empresa}\n" +
                              $"                               and PP.REVENDA = {revenda}";
            var dates = Conexao.GetInstance().GetData(sqlWhere);
            if (dates.Tables[0].Rows.Count > 0 && !string.IsNullOrWhiteSpace(dates.Tables[0].Rows[0]["categoria"].ToString()))
            {
                // int.Parse throws if the stored category is not an integer; blank values were
                // already filtered out above.
                var categoria = int.Parse(dates.Tables[0].Rows[0]["categoria"].ToString());
                sqlWhere = $"select FC.CATEGORIA as categoria\n" +
                           $"                           from FAT_CLIENTE FC\n" +
                           $"                          where FC.CLIENTE = {fornecedor}\n" +
                           $"                            and FC.CATEGORIA = {categoria}";
                if (Conexao.GetInstance().GetData(sqlWhere).Tables[0].Rows.Count > 0)
                { 
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the stored lead time and safety value for the supplier, read as doubles. Both
        /// are 0 when no row exists, and each field that does not parse as a double is also 0 on
        /// its own.
        /// </summary>
        public void RetornaTempoEntregaEstoqueSegurancaAnterior(int empresa, int revenda, int fornecedor, out double tempoEntregaAntigo, out double estoqueSegurancaAntigo)
        {
            string sqlWhere = $"select  TEMPO_ENTREGA as tempoEntrega,\n" +
                           $"                                    ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe\n" +
                           $"                               from TOY_FORNECEDOR_TEMPO_ENTREGA\n" +
                           $"                              where EMPRESA = {empresa} and REVENDA = {revenda} and FORNECEDOR = {fornecedor}";
            var datatable = Conexao.GetInstance().GetData(sqlWhere);
            if (datatable.Tables[0].Rows.Count > 0)
            {
                tempoEntregaAntigo = double.TryParse(datatable.Tables[0].Rows[0]["tempoEntrega"].ToString(), out double valor) ? valor : 0;
                estoqueSegurancaAntigo = double.TryParse(datatable.Tables[0].Rows[0]["estoqueSegurancaTe"].ToString(), out valor) ? valor : 0;
                return;
            }
            tempoEntregaAntigo = 0;
            estoqueSegurancaAntigo = 0;
        }

        /// <summary>
        /// Picks the lead-time parameters for an item. First it looks for the lead-time row of
        /// whichever supplier PEC_ITEM_FORNECEDOR links to itemEstoque within the empresa. That
        /// query does not filter on the fornecedor argument or on PIF.REVENDA.
        /// </summary>
        public void RetornaTempoEntregaEstoqueSegurancaFornec(int empresa, int revenda, int fornecedor, int itemEstoque, out double frequenciaPedido, out double tempoEntrega, out double estoqueSegurancaTe)
        {
            string sqlWhere = $"select  TFTE.FREQUENCIA_PEDIDO as frequenciaPedido,\n" +
                              $"                                    TFTE.TEMPO_ENTREGA as tempoEntrega,\n" +
                              $"                                    TFTE.ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe\n" +
                              $"                               from TOY_FORNECEDOR_TEMPO_ENTREGA TFTE, PEC_ITEM_FORNECEDOR PIF\n" +
                              $"                              where TFTE.EMPRESA = {empresa}\n" +
                              $"                                and TFTE.REVENDA = {revenda}\n" +
                              $"                                and TFTE.EMPRESA = PIF.EMPRESA\n" +
                              $"                                and TFTE.FORNECEDOR = PIF.FORNECEDOR\n" +
                              $"                                and PIF.ITEM_ESTOQUE = {itemEstoque}";
            var datatable = Conexao.GetInstance().GetData(sqlWhere);
            // The item-based row is used only when exactly one row comes back. Zero rows or more
            // than one (several suppliers for the item) fall back to the row for the given
            // fornecedor.
            if (datatable.Tables[0].Rows.Count > 1 || datatable.Tables[0].Rows.Count == 0)
            {
                sqlWhere = $"select FREQUENCIA_PEDIDO as frequenciaPedido,\n" +
                           $"                                TEMPO_ENTREGA as tempoEntrega,\n" +
                           $"                                ESTOQUE_SEGURANCA_TE as estoqueSegurancaTe\n" +
                           $"                           from TOY_FORNECEDOR_TEMPO_ENTREGA\n" +
                           $"                          where EMPRESA = {empresa}\n" +
                           $"                            and REVENDA = {revenda}\n" +
                           $"                            and FORNECEDOR = {fornecedor}";
                var datatable2 = Conexao.GetInstance().GetData(sqlWhere);
                if (datatable2.Tables[0].Rows.Count > 0)
                {
                    frequenciaPedido = double.TryParse(datatable2.Tables[0].Rows[0]["frequenciaPedido"].ToString(), out double valor) ? valor : 0;
                    tempoEntrega = double.TryParse(datatable2.Tables[0].Rows[0]["tempoEntrega"].ToString(), out valor) ? valor : 0;
                    estoqueSegurancaTe = double.TryParse(datatable2.Tables[0].Rows[0]["estoqueSegurancaTe"].ToString(), out valor) ? valor : 0;
                    return;
                }
                // With no row at all the defaults are frequency 1, lead time 1 and safety 0. By
                // contrast, a row whose fields fail to parse yields 0 for those fields.
                frequenciaPedido = 1;
                tempoEntrega = 1;
                estoqueSegurancaTe = 0;
                return;
            }
            // Reached only when the item query returned exactly one row.
            frequenciaPedido = double.TryParse(datatable.Tables[0].Rows[0]["frequenciaPedido"].ToString(), out double valor2) ? valor2 : 0;
            tempoEntrega = double.TryParse(datatable.Tables[0].Rows[0]["tempoEntrega"].ToString(), out valor2) ? valor2 : 0;
            estoqueSegurancaTe = double.TryParse(datatable.Tables[0].Rows[0]["estoqueSegurancaTe"].ToString(), out valor2) ? valor2 : 0;
        }

        #endregion Utils
    }
}

/*
 * Builds the purchase-order PDF report. PopulaDataSet first reads a header row for the dealer and
 * user and then fetches the filtered purchase orders. For each item it adds open order quantities,
 * a replacement cost and a running per-class summary. After the loop it totals the summaries,
 * names the last six months and calls AlimentaDemandas, which reads six months of demand history
 * in one query and copies it onto each item. GeraRelatorio runs that fill and then renders the
 * four tables of EmiteOrdemCompraDS, so each instance serves the one Request given to its
 * constructor.
 */
using MelveLin.DTO.Models.Pecas;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioEmiteOrdemCompraModulo : BaseModulo
    {
        #region [ Constructor ]

        /// <summary>
        /// The dataset starts empty and is only filled when GeraRelatorio runs; dbContext may be
        /// null and is passed on to BaseModulo unchanged.
        /// </summary>
        public RelatorioEmiteOrdemCompraModulo(ConsultaOrdensCompraRequest request, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.DataSet = new EmiteOrdemCompraDS();
            this.Request = request;
        }

        #endregion

        #region [ Constantes ]

        /// <summary>
        /// Name under which RelatoriosModulo renders this dataset.
        /// </summary>
        private const string NOME_RELATORIO = "EmiteOrdemCompra";

        #endregion

        #region [ Variáveis ]

        private EmiteOrdemCompraDS DataSet { get; set; }

        private ConsultaOrdensCompraRequest Request { get; set; }

        #endregion

        #region [ Métodos Relatório ]

        /// <summary>
        /// The dataset is filled before rendering, and the code-page provider is registered first
        /// so that encodings outside the default .NET Core set are available to the renderer.
        /// </summary>
        public byte[] GeraRelatorio()
        {
            // http://go.microsoft.com/fwlink/?LinkId=198770
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            this.PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, AspNetCore.Reporting.RenderType.PDF);
        }

        #endregion

        #region [ Métodos ModelDataSet ]

        private void PopulaDataSet()
        {
            string commandText = @"select GR.RAZAO_SOCIAL  as NomeRazaoSocial,
                           GR.NOME_FANTASIA as NomeEmpresa,
                           GU.NOME as NomeUsuario
                      from GER_REVENDA GR, GER_USUARIO GU
                     where GR.EMPRESA = :empresa
                       and GR.REVENDA = :revenda
                       and GU.USUARIO = :usuario";

            // Obter returns a single row. The filters pair the dealer (empresa, revenda) with the
            // requesting user, so one row carries both company names and the user name.
            var retornoDadosIniciais = base.DbContext.Obter<RelatorioEmiteOrdemCompraDadosIniciaisModel>(commandText, new { empresa = Request.EmpresaAplicacao, revenda = Request.RevendaAplicacao, usuario = Request.Usuario });

            retornoDadosIniciais.TituloRelatorio = "Relação de Ordens de Compra";

            /********************************ScriptArqOrdemCompraRelatorio*************************/
            var pecParametroModulo = new PecParametroModulo();
            // The ReposicaoMarcaGrupo flag read here decides further down which replacement-model
            // table is queried for each class.
            var parametro = pecParametroModulo.RetornaParametrosOrdemCompra(Request.EmpresaAplicacao, Request.RevendaAplicacao);

            /********************************BuscaOrdensDeCompraComFiltro*************************/
            var pecOrdemCompraModulo = new PecOrdemCompraModulo();
            // The returned list is edited in place below and is written to DadosOrdemCompra at the
            // end.
            var consultaOrdensCompra = pecOrdemCompraModulo.ConsultaOrdemDeCompra(Request, true).ListaOrdensCommpra;

            // Funções Gerais em FuncoesGerais
            var funcoesGerais = new FuncoesGerais();

            /*******************************Varrendo consulta*************************/

            List<RelatorioEmiteOrdemCompraDadosResumoModel> dadosResumo = new List<RelatorioEmiteOrdemCompraDadosResumoModel>();

            foreach (var item in consultaOrdensCompra)
            {
                // The description is cut with Copy(…, 0, 16) before it reaches the report.
                item.DesItemEstoque = FENLEMEXUtils.Copy(item.DesItemEstoque, 0, 16);

                // This is overwritten on every pass, so the header shows the last item's
                // DescricaoRelatorio; with no items it keeps the value the header query returned.
                retornoDadosIniciais.DescricaoRelatorio = item.DescricaoRelatorio;

                // The replacement cost is computed per item and is used below to value
                // QuantidadeInformada in the summary.
                item.CustoReposicao = funcoesGerais.CalculaCustoReposicao(item.Empresa, item.Revenda, item.ItemEstoque);

                /********************************BuscaPedidosNaOrdemCompra*************************/

                commandText = @"      Select PIP.PEDIDO as Pedido, 
                                      PIP.QTDE_PEDIDA as QtdePedida, 
                                      PIP.QTDE_BAIXADA as QtdeBaixada, 
                                      PPE.DTA_EMISSAO as DtaPedido 
                                 from PEC_ITEM_PEDIDO PIP 
                      left outer join PEC_PEDIDO PPE ON (PIP.EMPRESA = PPE.EMPRESA AND 
                                                         PIP.REVENDA = PPE.REVENDA AND 
                                                         PIP.PEDIDO = PPE.PEDIDO) 
                                Where PIP.EMPRESA = :empresa
                                  and PIP.REVENDA = :revenda
                                  and PIP.ITEM_ESTOQUE = :itemEstoque
                                  and PIP.SITUACAO not in ('3', '9') ";

                // Reads the open order lines for this stock item, leaving out SITUACAO 3 and 9.
                // Because of the left join, a line whose order header is missing still comes back,
                // with DtaPedido null.
                var consultaSecundaria = base.DbContext.ObterLista<RelatorioEmiteOrdemCompraDadosPecaPedidoModel>(commandText, new { empresa = item.Empresa, revenda = item.Revenda, itemEstoque = item.ItemEstoque });

                // Cleared so that only rows from this query decide the order number shown.
                item.Pedido = null;

                foreach (var i in consultaSecundaria)
                {

                    // The order number and date alternate per row: the first row sets them, a
                    // second clears them and a third sets them again. A single open order
                    // therefore shows its number and date, while two show none.
                    if (item.Pedido != null)
                    {
                        item.Pedido = null;
                        item.DtaPedido = null;
                    }
                    else
                    {
                        item.Pedido = i.Pedido;

                        if (i.DtaPedido != null)
                        {
                            // Stored as dd/MM/yy text because the item field is a string.
                            item.DtaPedido = i.DtaPedido.Value.ToString("dd/MM/yy");
                        }
                        else
                        {
                            item.DtaPedido = null;
                        }
                    }

                    // Quantities are held as strings, so they are summed through ToInt and written
                    // back; for example, an existing "4" plus a row with 3 becomes "7".
                    if (item.QtdePedida == null)
                    {
                        item.QtdePedida = i.QtdePedida.ToString();
                    }
                    else
                    {
                        item.QtdePedida = (item.QtdePedida.ToInt() + i.QtdePedida).ToString();
                    }

                    if (item.QtdeBaixada == null)
                    {
                        item.QtdeBaixada = i.QtdeBaixada.ToString();
                    }
                    else
                    {
                        item.QtdeBaixada = (item.QtdeBaixada.ToInt() + i.QtdeBaixada).ToString();
                    }
                }

                // Summary rows are keyed by the full Class_Abcxyz1 code, so items of the same
                // class add into one row.
                var consolidado = dadosResumo.Find(x => x.ClassABC == item.Class_Abcxyz1);

                /******************** Summarized section records ********************/

                if (consolidado != null)
                {
                    // QtdeItens counts items, and PrecoRepos adds replacement cost times informed
                    // quantity; for example, cost 10.5 and 4 units adds 42.
                    consolidado.QtdeSugerida += item.Quantidade.ToDouble();
                    consolidado.QtdeItens += 1;
                    consolidado.QtdeInformada += item.QuantidadeInformada.ToDouble();
                    consolidado.PrecoRepos += (item.CustoReposicao * item.QuantidadeInformada.ToDouble());
                }
                else
                {
                    /********************************BuscaaPecasModRepo-Resumo*************************/
                    commandText = @"select GIRO_IDEAL as giroIdeal,         
                                             PRAZO_ENTREGA as prazoEntrega,       
                                             PRAZO_RESERVA as prazoReserva";

                    // When ReposicaoMarcaGrupo is 'S', the model comes from
                    // PEC_MODELO_REPOSICAO_GRUPO and the query gains MARCA and GRUPO filters.
                    // Otherwise PEC_MODELO_REPOSICAO is filtered by dealer and class only.
                    if (parametro.ReposicaoMarcaGrupo == 'S')
                    {
                        commandText += @" from PEC_MODELO_REPOSICAO_GRUPO ";
                    }
                    else
                    {
                        commandText += @" from PEC_MODELO_REPOSICAO ";
                    }

                    commandText += @" where EMPRESA = :empresa
                                      and REVENDA = :revenda
                                      and CLASS_ABC = :classABC
                                      and CLASS_XYZ = :classXYZ";

                    if (parametro.ReposicaoMarcaGrupo == 'S')
                    {
                        commandText += @" and MARCA= :marca
                                        and GRUPO = :grupo";
                    }

                    // Class_Abcxyz1 is split with Copy: its first character goes to CLASS_ABC and
                    // its second to CLASS_XYZ, so "AX" gives A and X. A null class sends null for
                    // both.
                    var modReposicaoResumo = base.DbContext.Obter<PecModeloReposicaoModel>(commandText, new
                    {
                        empresa = item.Empresa,
                        revenda = item.Revenda,
                        classABC = item.Class_Abcxyz1 == null ? null : FENLEMEXUtils.Copy(item.Class_Abcxyz1, 0, 1),
                        classXYZ = item.Class_Abcxyz1 == null ? null : FENLEMEXUtils.Copy(item.Class_Abcxyz1, 1, 1),
                        marca = item.Marca,
                        grupo = item.Grupo
                    });

                    // When no replacement model matches, no summary row is created. The item is
                    // then left out of the summary and the totals, and the next item of the same
                    // class repeats the lookup.
                    if (modReposicaoResumo != null)
                    {
                        var model = new RelatorioEmiteOrdemCompraDadosResumoModel();
                        model.ClassABC = item.Class_Abcxyz1;
                        model.Giro = modReposicaoResumo.giroIdeal.ToDouble();
                        model.Entrega = modReposicaoResumo.prazoEntrega;
                        model.Reserva = modReposicaoResumo.prazoReserva;
                        model.QtdeItens = 1;
                        model.QtdeSugerida = item.Quantidade.ToDouble();
                        model.QtdeInformada = item.QuantidadeInformada.ToDouble();
                        model.PrecoRepos = item.CustoReposicao * item.QuantidadeInformada.ToDouble();

                        dadosResumo.Add(model);
                    }
                }
            }

            // Dados do Totalizador
            var dadosTotalizador = new RelatorioEmiteOrdemCompraTotalizadorModel();

            // Totals are summed from the class rows, so they only cover items that got a summary
            // row.
            foreach (var resumo in dadosResumo)
            {
                dadosTotalizador.TotalQtdeItens += resumo.QtdeItens;
                dadosTotalizador.TotalQtdeSugerida += resumo.QtdeSugerida;
                dadosTotalizador.TotalQtdeInformada += resumo.QtdeInformada;
                dadosTotalizador.TotalPrecoRepos += resumo.PrecoRepos;
            }

            var data = DateTime.Now;

            int vMes = data.Month;
            int vAno = data.Year;
            // Month abbreviations are indexed by month number minus one.
            var nomesMeses = new List<string> { "Jan", "Fev", "Mar", "Abr", "Mai,", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez" };

            /*Data 06M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes06 = nomesMeses[vMes - 1];

            /*Data 05M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes05 = nomesMeses[vMes - 1];

            /*Data 04M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes04 = nomesMeses[vMes - 1];

            /*Data 03M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes03 = nomesMeses[vMes - 1];

            /*Data 02M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes02 = nomesMeses[vMes - 1];

            /*Data 01M*P*Inventário*/
            MesAnterior(ref vMes, ref vAno);
            retornoDadosIniciais.NomeMes01 = nomesMeses[vMes - 1];

            // Runs after the item loop so that one query can cover every item through a single
            // ITEM_ESTOQUE filter.
            AlimentaDemandas(Request.EmpresaAplicacao, Request.RevendaAplicacao, ref consultaOrdensCompra);

            // All four tables are written last, once every item has been edited.
            GerenciadorDataSet.Insere(this.DataSet.DadosOrdemCompra, consultaOrdensCompra.ToArray());
            GerenciadorDataSet.Insere(this.DataSet.DadosIniciais, retornoDadosIniciais);
            GerenciadorDataSet.Insere(this.DataSet.DadosResumo, dadosResumo.ToArray());
            GerenciadorDataSet.Insere(this.DataSet.DadosTotalizador, dadosTotalizador);
        }

        /// <summary>
        /// Steps one month back in place and wraps January to December of the year before; for
        /// example, (1, y) becomes (12, y-1).
        /// </summary>
        public void MesAnterior(ref int mes, ref int ano)
        {
            if (mes > 1)
            {
                mes--;
                return;
            }

            ano--;
            mes = 12;
        }

        /// <summary>
        /// Loads six months of demand, from six months back up to last month, for all items at
        /// once, and writes it to Mes01 (oldest) through Mes06 (last month) on each item.
        /// </summary>
        public void AlimentaDemandas(int empresa, int revenda, ref List<ConsultaOrdensCompraResponse> itens)
        {
            /*ImportData*/
            DateTime data;
            data = DateTime.Now;

            int mesData = data.Month;
            int anoData = data.Year;

            MesAnterior(ref mesData, ref anoData);
            // dataImp is the yyyyMM key of last month and serves as the upper bound; for example,
            // current month 2 gives the year followed by 01.
            string dataImp = $"{anoData}{mesData.ToString().PadLeft(2, '0')}";

            /*MesesAnterior*/
            for (int i = 1; i <= 5; i++)
            {
                /*Meses*/
                MesAnterior(ref mesData, ref anoData);
            }

            // After five more steps back, dataImpIni is the lower bound; starting from month 2 it
            // lands on month 8 of the previous year, a six-month range. anoData and mesData stay
            // at this start month for the loop below.
            string dataImpIni = $"{anoData}{mesData.ToString().PadLeft(2, '0')}";

            /*Oracle*/
            string anoComMes = "";
            // AnoMes is built in SQL as yyyyMM with a zero-padded month so that it matches the C#
            // keys. Oracle concatenates with ||, while SQL Server uses + after casting to varchar.
            if (base.DbContext.IsOracle())
            {
                anoComMes = " (ANO || case when MES < 10 then  '0' || CAST(MES as VARCHAR(2)) else CAST(MES as VARCHAR(2)) end) ";
            }
            /*MSSQL*/
            else
            {
                anoComMes = @" (cast(
                                  ANO as varchar(1000)
                                )+ case when MES < 10 then cast(
                                  '0' as varchar(1000)
                                )+ CAST(
                                  MES as VARCHAR(2)
                                ) else CAST(
                                  MES as VARCHAR(2)
                                ) end) ";
            }

            // Demand is the sum of DEMANDABALCAO, DEMANDAOFICINA and DEMANDATELEMARK. "order by 5,
            // 4" sorts by ItemEstoque and then AnoMes.
            var commandText = $@"Select (DEMANDABALCAO+DEMANDAOFICINA+DEMANDATELEMARK) Demanda, 
               CLASS_ABC ClassAbc, CLASS_XYZ ClassXyz,
              ({anoComMes} ) AnoMes, ITEM_ESTOQUE ItemEstoque 
               from PEC_DEMANDA_HISTORICA 
               where EMPRESA = :empresa
                and REVENDA = :revenda
                and {RetornaItensOrdensCompra(itens)}
                and ({anoComMes}) between :dataIni and :dataFim
              order by 5, 4 ";

            // The bounds are sent as integers parsed from the yyyyMM strings, and the between
            // clause compares them with the AnoMes expression.
            var demandas = base.DbContext.ObterLista<ConsultaDemandasModel>(commandText, new
            {
                empresa = empresa,
                revenda = revenda, 
                dataIni = dataImpIni.ToInt(), 
                dataFim = dataImp.ToInt()
            });

            foreach (var item in itens)
            {
                /*AlimentaDemandaPorTipo*/
                dataImp = $"{anoData}{mesData.ToString().PadLeft(2, '0')}";

                // Matching uses the stock item and the exact yyyyMM text. A month with no row
                // leaves that MesNN unchanged, and a null Demanda is written as 0.
                var demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes01 = demanda.Demanda.GetValueOrDefault(0);
                }

                // SomaMesAnoMes moves the key on by one, so Mes02..Mes06 follow in month order up
                // to the dataFim month.
                dataImp = FENLEMEXUtils.SomaMesAnoMes(dataImp, 1);

                /*MesDois*/
                demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes02 = demanda.Demanda.GetValueOrDefault(0);
                }

                dataImp = FENLEMEXUtils.SomaMesAnoMes(dataImp, 1);

                /*MesTres*/
                demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes03 = demanda.Demanda.GetValueOrDefault(0);
                }

                dataImp = FENLEMEXUtils.SomaMesAnoMes(dataImp, 1);

                /*MesQuatro*/
                demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes04 = demanda.Demanda.GetValueOrDefault(0);
                }

                dataImp = FENLEMEXUtils.SomaMesAnoMes(dataImp, 1);

                /*MesCinco*/
                demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes05 = demanda.Demanda.GetValueOrDefault(0);
                }

                dataImp = FENLEMEXUtils.SomaMesAnoMes(dataImp, 1);

                /*MesSeis*/
                demanda = demandas.Find(x => x.ItemEstoque == item.ItemEstoque && x.AnoMes == dataImp);

                if (demanda != null)
                {
                    item.Mes06 = demanda.Demanda.GetValueOrDefault(0);
                }
            }
        }

        /// <summary>
        /// Builds the ITEM_ESTOQUE condition that is spliced into the demand query. The item codes
        /// are joined with commas, passed through FiltroVirgula and then given to AjustaInSelect
        /// with "in", 995 and true. Any doubled single quotes are removed from the result.
        /// </summary>
        public string RetornaItensOrdensCompra(List<ConsultaOrdensCompraResponse> itens)
        {
            string str_itensOrdemCompra = "";
            foreach (var itensOrd in itens)
            {
                str_itensOrdemCompra += $"{itensOrd.ItemEstoque},";
            }

            str_itensOrdemCompra = FENLEMEXUtils.FiltroVirgula(str_itensOrdemCompra);

            str_itensOrdemCompra = FENLEMEXUtils.AjustaInSelect("ITEM_ESTOQUE", str_itensOrdemCompra, "in", 995, true);

            str_itensOrdemCompra = str_itensOrdemCompra.Replace("''", "");

            return str_itensOrdemCompra;
        }

        #endregion
    }
}

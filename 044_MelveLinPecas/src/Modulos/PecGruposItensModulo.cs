/*
 * Reads, updates and deletes part-group rows of PEC_GRUPO for one company, builds lookup-dialog
 * settings for choosing groups, and produces a rebate report from invoice items joined to their
 * stock item and group. Get turns each database row into a model, parsing required columns
 * strictly and turning unparsable optional ones into null. Put can first rewrite CODIGO_INVERTIDO
 * for the group's stock items, then updates the group row found by its original key. A single
 * private query builder feeds the paged listing, the rebate total and the Excel export, so one set
 * of filters applies to all three.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Model;

namespace MelveLin.Pecas.Modulos
{
    public class PecGruposItensModulo : BuscaSelRegistro
    {
        public string Marca { get; set; }
        /// <summary>
        /// Helper that runs the column-list query used by Get; created once per instance.
        /// </summary>
        private FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Replaced on every Get call, so it only holds the rows of the most recent read.
        /// </summary>
        private DataSet dataSet = new DataSet();
        /// <summary>
        /// Returns one model per PEC_GRUPO row of the given company, in the order the query returns
        /// them; no rows gives an empty array.
        /// </summary>
        public PecGruposItensModel[] Get(int Empresa)
        {
            // Column names, table name and a where fragment are passed separately to
            // BuscaParametros; the company number is inserted into the fragment as text, e.g.
            // Empresa 3 gives " EMPRESA =3".
            dataSet = 
                funcoes.BuscaParametros(new string[] { "MARCA", "GRUPO", "EMPRESA", "MODELO", "MODELO_CONSUMO", "INDICE", "DES_GRUPO"
                , "PCT_LUCRO", "IDENTIFICACAO_GRUPO", "GRUPO_DA_MONTADORA", "EDICAO_INFORMADA", "PRECO_AUTOMATICO", "CALC_CUSTO_REPOSICAO",
                "MASCARA_CLASSIFICACAO", "MASCARA_EDICAO", "CALCULO_PRECO_AUTOMATICO", "VALOR_MINIMO_COMPRAS", "PERCENTUAL_RENTABILIDADE",
                "PERC_RENTABILIDADE_ATACADO", "PRECO_REVENDA", "SCA_COD_GRUPO", "SCA_COD_SUBGRUPO", "PER_REBATE" }, "PEC_GRUPO", new string[] { $" EMPRESA ={Empresa}" });
            // Sized from the row count, so every slot is filled by the loop below.
            PecGruposItensModel[] list = new PecGruposItensModel[(dataSet.Tables[0].Rows.Count)];
            // Aux, dAux and cAux are shared out variables for the TryParse calls; each result is
            // read straight away in its own conditional, so reusing them across fields does not
            // mix values.
            int Aux;
            double dAux;
            char cAux;
            for (int I = 0; I < dataSet.Tables[0].Rows.Count; I++)
            {
                if (!(dataSet.Tables[0].Rows[I]["PRECO_REVENDA"].ToString() == "1") &&
                    !string.IsNullOrWhiteSpace(dataSet.Tables[0].Rows[I]["PRECO_REVENDA"].ToString()) &&
                    dataSet.Tables[0].Rows[I]["PRECO_REVENDA"].ToString() != "0")
                {
                    if (!(char.TryParse(dataSet.Tables[0].Rows[I]["PRECO_REVENDA"].ToString(), out cAux)))
                    {
                        Convert.ToChar($"{""}");
                    }
                }
                // Fields read with int.Parse, double.Parse or char.Parse are required: a blank
                // value, or for char.Parse anything other than exactly one character, throws and
                // ends the whole read. Fields read with TryParse become null instead.
                list[I] = new PecGruposItensModel
                {
                    Empresa = int.Parse(dataSet.Tables[0].Rows[I]["EMPRESA"].ToString()),
                    Marca = dataSet.Tables[0].Rows[I]["MARCA"].ToString(),
                    Grupo = int.Parse(dataSet.Tables[0].Rows[I]["GRUPO"].ToString()),
                    Modelo = dataSet.Tables[0].Rows[I]["MODELO"].ToString(),
                    ModeloConsumo = int.Parse(dataSet.Tables[0].Rows[I]["MODELO_CONSUMO"].ToString()),
                    Indice = int.TryParse(dataSet.Tables[0].Rows[I]["INDICE"].ToString(), out Aux) ? Aux : (int?)null,
                    DesGrupo = dataSet.Tables[0].Rows[I]["DES_GRUPO"].ToString(),
                    PctLucro = double.Parse(dataSet.Tables[0].Rows[I]["PCT_LUCRO"].ToString()),
                    IdentificacaoGrupo = char.Parse(dataSet.Tables[0].Rows[I]["IDENTIFICACAO_GRUPO"].ToString()),
                    GrupoDaMontadora = char.Parse(dataSet.Tables[0].Rows[I]["GRUPO_DA_MONTADORA"].ToString()),
                    EdicaoInformada = char.Parse(dataSet.Tables[0].Rows[I]["EDICAO_INFORMADA"].ToString()),
                    PrecoAutomatico = char.Parse(dataSet.Tables[0].Rows[I]["PRECO_AUTOMATICO"].ToString()),
                    CalcCustoReposicao = char.Parse(dataSet.Tables[0].Rows[I]["CALC_CUSTO_REPOSICAO"].ToString()),
                    MascaraClassificacao = dataSet.Tables[0].Rows[I]["MASCARA_CLASSIFICACAO"].ToString(),
                    MascaraEdicao = dataSet.Tables[0].Rows[I]["MASCARA_EDICAO"].ToString(),
                    CalculoPrecoAutomatico = char.TryParse(dataSet.Tables[0].Rows[I]["CALCULO_PRECO_AUTOMATICO"].ToString(), out cAux) ? cAux : (Char?)null,
                    ValorMinimoCompras = double.TryParse(dataSet.Tables[0].Rows[I]["VALOR_MINIMO_COMPRAS"].ToString(), out dAux) ? dAux : (double?)null,
                    PercentualRentabilidade = double.TryParse(dataSet.Tables[0].Rows[I]["PERCENTUAL_RENTABILIDADE"].ToString(), out dAux) ? dAux : (double?)null,
                    PercRentabilidadeAtacado = double.TryParse(dataSet.Tables[0].Rows[I]["PERC_RENTABILIDADE_ATACADO"].ToString(), out dAux) ? dAux : (double?)null,
                    PrecoRevenda = char.TryParse(dataSet.Tables[0].Rows[I]["PRECO_REVENDA"].ToString(), out cAux) ? cAux : (Char?)null,
                    ScaCodGrupo = int.TryParse(dataSet.Tables[0].Rows[I]["SCA_COD_GRUPO"].ToString(), out Aux) ? Aux : (int?)null,
                    ScaCodSubgrupo = int.TryParse(dataSet.Tables[0].Rows[I]["SCA_COD_SUBGRUPO"].ToString(), out Aux) ? Aux : (int?)null,
                    percentualRebate = double.TryParse(dataSet.Tables[0].Rows[I]["PER_REBATE"].ToString(), out dAux) ? dAux : (double?)null
                };
            }
            return list;
        }
        /// <summary>
        /// originalGrupo and originalMarca identify the row as it was stored, so the update below
        /// can also change MARCA and GRUPO themselves; itensGrupo decides whether the stock items'
        /// inverted codes are recomputed first.
        /// </summary>
        public void Put(PecGruposItensModel pecGrupos, string originalGrupo, string originalMarca, bool itensGrupo)
        {
            //Se os itens foram verificados como diferente (alterados) a propria query substitui, para economizar
            // processamento pede um parametro itensGrupo
            if (itensGrupo)
            {
                // The lookup uses the new Marca and Grupo, not the original key, so it finds items
                // already filed under the target group. Both this query and the update below filter
                // by EMPRESA, so only items of pecGrupos.Empresa are read and changed.
                string sqlAux = $@"select ITEM_EDICAO as ItemEdicao, ITEM_ESTOQUE as ItemEstoque from PEC_ITEM_ESTOQUE where EMPRESA = {pecGrupos.Empresa} and MARCA = '{pecGrupos.Marca?.Replace("'", "''")}' and GRUPO = {pecGrupos.Grupo}";

                var selecListGrupos = Conexao.GetInstance().ObterLista<AuxiliarModel>(sqlAux, false);
                foreach(var Item in selecListGrupos)
                {
                    // With no classification mask set, no item is touched even when itensGrupo is
                    // true.
                    if(pecGrupos.MascaraClassificacao != "" && pecGrupos.MascaraClassificacao != null)
                    {
                        // Slashes are removed from the edition code before it is inverted with the
                        // group mask, and the result is then passed through Ascii_Ebcdic; the
                        // stored value is the output of both steps.
                        string retorno = Utils.CNPComponentes.CNPUtils.InverteItem(Item.ItemEdicao.Replace("/", ""),  pecGrupos.MascaraClassificacao);
                        retorno = Utils.CNPComponentes.CNPUtils.Ascii_Ebcdic(retorno);
                        // An empty result leaves that item's CODIGO_INVERTIDO as it was instead of
                        // blanking it.
                        if (retorno != "")
                        {
                            string updates = "update PEC_ITEM_ESTOQUE SET CODIGO_INVERTIDO = :Retorno where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";

                            // Each item is updated with its own statement, keyed by company and
                            // ITEM_ESTOQUE, and these run before the group row itself is updated.
                            Conexao.GetInstance().ManipulasiData(updates, new { Retorno = retorno, pecGrupos.Empresa, Item.ItemEstoque });
                        }                            
                    }
                }                
            }
            // Numbers are sent as strings with a dot as the decimal separator, whatever the
            // current culture: a PctLucro shown as "12,5" is sent as "12.5".
            string A = pecGrupos.PctLucro.ToString().Replace(",", ".");
            // Optional values with no value are sent as null, so the matching column is set to
            // null rather than zero.
            string ValMinimoCompras = pecGrupos.ValorMinimoCompras.HasValue ? MelveLin.Utils.Geral.GeralUtils.NumberToString(pecGrupos.ValorMinimoCompras.GetValueOrDefault()).Replace(",", ".") : null;
            string rentab = pecGrupos.PercentualRentabilidade.HasValue ? MelveLin.Utils.Geral.GeralUtils.NumberToString(pecGrupos.PercentualRentabilidade).Replace(",", ".") : null;
            string rentabAtacado = pecGrupos.PercRentabilidadeAtacado.HasValue ? MelveLin.Utils.Geral.GeralUtils.NumberToString(pecGrupos.PercRentabilidadeAtacado).Replace(",", ".") : null;
            // The WHERE uses the original key while SET writes the new one, so a group can be
            // renamed or moved to another brand within the same company.
            var sql = @"UPDATE PEC_GRUPO SET 
						MARCA = :Marca,
						GRUPO = :Grupo,
						MODELO = :Modelo,
						MODELO_CONSUMO = :ModeloConsumo,
						INDICE = :Indice,
						DES_GRUPO = :DesGrupo,
						PCT_LUCRO = :PctLucro,
						IDENTIFICACAO_GRUPO = :IdentificacaoGrupo,
						GRUPO_DA_MONTADORA = :GrupoDaMontadora,
						EDICAO_INFORMADA = :EdicaoInformada,
						PRECO_AUTOMATICO = :PrecoAutomatico,
						CALC_CUSTO_REPOSICAO = :CalcCustoReposicao,
						MASCARA_CLASSIFICACAO = :MascaraClassificacao,
						MASCARA_EDICAO = :MascaraEdicao,
						CALCULO_PRECO_AUTOMATICO = :CalculoPrecoAutomatico,
						VALOR_MINIMO_COMPRAS = :ValorMinimoCompras,
						PERCENTUAL_RENTABILIDADE = :PercentualRentabilidade,
						PERC_RENTABILIDADE_ATACADO = :PercRentabilidadeAtacado,
						PRECO_REVENDA = :PrecoRevenda,
						SCA_COD_GRUPO = :ScaCodGrupo,
						SCA_COD_SUBGRUPO = :ScaCodSubgrupo,
                        PER_REBATE = :percentualRebate
					WHERE
						EMPRESA = :Empresa
					AND MARCA = :OriginalMarca
					AND GRUPO = :OriginalGrupo";

            // Property names match the :name placeholders; PctLucro and the three optional
            // percentages are replaced by the string forms built above.
            var param = new
            {
                pecGrupos.Marca,
                pecGrupos.Grupo,
                pecGrupos.Modelo,
                pecGrupos.ModeloConsumo,
                pecGrupos.Indice,
                pecGrupos.DesGrupo,
                PctLucro = A,
                pecGrupos.IdentificacaoGrupo,
                pecGrupos.GrupoDaMontadora,
                pecGrupos.EdicaoInformada,
                pecGrupos.PrecoAutomatico,
                pecGrupos.CalcCustoReposicao,
                pecGrupos.MascaraClassificacao,
                pecGrupos.MascaraEdicao,
                pecGrupos.CalculoPrecoAutomatico,
                ValorMinimoCompras = ValMinimoCompras,
                PercentualRentabilidade = rentab,
                PercRentabilidadeAtacado = rentabAtacado,
                pecGrupos.PrecoRevenda,
                pecGrupos.ScaCodGrupo,
                pecGrupos.ScaCodSubgrupo,
                percentualRebate = pecGrupos.percentualRebate,
                pecGrupos.Empresa,
                OriginalMarca = originalMarca,
                OriginalGrupo = originalGrupo,
            };

            Conexao.GetInstance().ManipulasiData(sql, param);
        }
        /// <summary>
        /// Removes only the group row matching company, group and brand; stock items are not
        /// changed here.
        /// </summary>
        public void Delete(int Empresa, string GrupoOriginal, string MarcaOriginal)
        {
            string SQL = "delete from PEC_GRUPO where EMPRESA = :Empresa" +
                " and GRUPO = :GrupoOriginal and MARCA = :MarcaOriginal";
            Conexao.GetInstance().ManipulasiData(SQL, new { Empresa, GrupoOriginal, MarcaOriginal });
        }
        /// <summary>
        /// Builds the settings for a single-choice lookup over group number and description, keyed
        /// by the numeric Grupo column; it is returned without being executed.
        /// </summary>
        public SelRegistro SelRegistroGrupo(PecGruposItensModulo pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            string where = "";
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoChave = "Grupo";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fCaption = "Selecione um Registro";
            selRegistro.Colunas = new[] { "Grupo", "Descrição" };
            // Any Marca except the literal text "string" adds a brand filter, with quotes doubled
            // inside the value; a null Marca still adds the filter, comparing MARCA with an empty
            // quoted value.
            if (pFiltro.Marca != "string")
            {
                where = $" WHERE MARCA = '{pFiltro.Marca?.Replace("'", "''")}'";
            }
            // Without a brand filter the list covers every brand, and sorting by GRUPO then MARCA
            // keeps rows with the same group number next to each other.
            selRegistro.fCommandText = $@"select 
                                            GRUPO, 
                                            DES_GRUPO
                                          from PEC_GRUPO {where} order by GRUPO, MARCA";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }
        /// <summary>
        /// Unlike SelRegistroGrupo, this lookup allows several choices, uses the composite string
        /// key "Marca;Grupo", and is executed before it is returned.
        /// </summary>
        public SelRegistro SelecionaGrupos(string selecionados)
        {
            SelRegistro sel = new SelRegistro();
            sel.fChaveTipoString = true;
            sel.fSeparadorCampo = ".";
            sel.fCampoChave = "Marca;Grupo";
            sel.Colunas = new[] {"Marca","Grupo","Descrição"};
            sel.fCommandText = $@"SELECT MARCA, GRUPO, DES_GRUPO FROM PEC_GRUPO ";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = true;
            // The caller's previously selected keys are passed through as given.
            sel.fSelecionados = selecionados;
            sel.execute();
            return sel;
        }

        /// <summary>
        /// MONTA SQL DE FILTRAR COM AS CONDIÇÕES DO REQUEST
        /// </summary>
        private string MontaSqlFiltrarPecGrupoItens(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            // Groups invoice items by company, reseller, reseller name, date, invoice number,
            // group description and rebate percentage, summing item totals and rebates per group.
            // Empresa and Revenda are always required parameters; the other filters are added only
            // when set.
            var strBuilder = new StringBuilder(
                                        $@" SELECT FMI.EMPRESA as Empresa, 
		                                      FMI.REVENDA as Revenda, 
                                              GRE.RAZAO_SOCIAL as RazaoSocial, 
                                              FMC.DTA_ENTRADA_SAIDA as Data, 
		                                      FMI.NUMERO_NOTA_FISCAL as NroNota, 
		                                      PG.DES_GRUPO as DescGrupo, 
		                                      FMI.VAL_PER_REBATE as PercRebate, 
		                                      SUM(FMI.VAL_TOTAL_NOTA_ITEM) as TotalNf, 
		                                      SUM(FMI.VAL_REBATE) as TotalRebate 
                                        FROM FAT_MOVIMENTO_CAPA FMC 
                                        INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND FMI.EMPRESA = FMC.EMPRESA AND FMI.REVENDA = FMC.REVENDA AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO AND FMC.CONTADOR = FMI.CONTADOR) 
                                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE AND PIE.EMPRESA = FMI.EMPRESA) 
                                        INNER JOIN PEC_GRUPO PG ON (PG.GRUPO = PIE.GRUPO and PG.EMPRESA = PIE.EMPRESA AND PG.MARCA = PIE.MARCA) 
                                        INNER JOIN GER_REVENDA GRE ON (GRE.REVENDA = FMC.REVENDA)
                                        WHERE FMC.EMPRESA = :Empresa 
                                        AND FMC.REVENDA = :Revenda ");

            if (request.NroNota.HasValue)
            {
                strBuilder.Append(" AND FMC.NUMERO_NOTA_FISCAL = :NroNota ");
            }

            // Group numbers are joined into the SQL text, e.g. 4 and 7 give "IN (4,7)", rather
            // than bound as parameters.
            if (request.GrupoPecas?.Length > 0)
            {
                var grupoPecas = string.Join(",", request.GrupoPecas);
                strBuilder.Append($"AND PG.GRUPO IN ({grupoPecas})");
            }

            if (request.PeriodoInicial != null)
            {
                // A start date without an end date stops the query with this message before
                // anything runs.
                if (request.PeriodoFinal == null)
                    throw new Exception("Selecione o período final.");

                // The bounds are overwritten on request itself, so the same object later bound as
                // query parameters carries the adjusted values.
                request.PeriodoInicial = request.PeriodoInicial.Value.PrimeiraHora();
                request.PeriodoFinal = request.PeriodoFinal.Value.UltimaHora();
                strBuilder.Append($"AND FMC.DTA_ENTRADA_SAIDA BETWEEN :PeriodoInicial AND :PeriodoFinal");
            }

            // Must come after every optional WHERE condition, since all of them are appended as
            // AND clauses.
            strBuilder.Append(@" GROUP BY FMI.EMPRESA, FMI.REVENDA, GRE.RAZAO_SOCIAL, FMC.DTA_ENTRADA_SAIDA, FMI.NUMERO_NOTA_FISCAL, PG.DES_GRUPO, FMI.VAL_PER_REBATE ");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Builds the filter SQL from DadosAdicionais and lets SQLPaginacao run it with paging; the
        /// column list passed last is a subset of the GROUP BY columns.
        /// </summary>
        public SQLPaginacaoResultado<PecGruposItensFiltroModel> FiltrarPecGrupoItensPaginado(SQLPaginacaoRequest<PecGruposItensFiltroModel, PecGruposItensFiltroDadosAdicionaisModel> request)
        {
            var sqlMontada = MontaSqlFiltrarPecGrupoItens(request.DadosAdicionais);

            var paginacao = new SQLPaginacao();
            var resultado = paginacao.SQLPaginationExecute<PecGruposItensFiltroModel, PecGruposItensFiltroDadosAdicionaisModel, PecGruposItensFiltroModel>(request, sqlMontada,
                                                                                                                                     true, "FMI.EMPRESA, FMI.REVENDA, FMI.NUMERO_NOTA_FISCAL, PG.DES_GRUPO, FMI.VAL_PER_REBATE");

            return resultado;
        }

        /// <summary>
        /// The file name carries the current local date in ddMMyyyy form; the workbook content
        /// comes from GerarPlanilha.
        /// </summary>
        public RetornaPlanilhaExcel FiltrarPecGrupoItensPaginadoGerarExcel(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            var nomeArquivo = $"RELATORIO_REBATE_{DateTime.Now.ToString("ddMMyyyy")}" + ".xlsx";

            return new RetornaPlanilhaExcel
            {
                nomeArquivo = nomeArquivo,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(request), true)
            };
        }

        /// <summary>
        /// Runs the unpaged report query and adds up TotalRebate across the result; rows with a
        /// null rebate are skipped by Sum.
        /// </summary>
        public double TotalizarRebate(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            var sqlMontada = MontaSqlFiltrarPecGrupoItens(request);

            var resultado = DbContext.ObterLista<PecGruposItensFiltroModel>(sqlMontada, request).Sum(x => x.TotalRebate);

            return resultado ?? 0;
        }

        #region PLANILHA 

        /// <summary>
        /// Building the SQL first also runs the period check, so PeriodoFinal is known to be set
        /// whenever the period row below reads it.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(PecGruposItensFiltroDadosAdicionaisModel request)
        {
            var sqlRetorno = MontaSqlFiltrarPecGrupoItens(request);

            List<PecGruposItensFiltroModel> listaDados = DbContext.ObterLista<PecGruposItensFiltroModel>(sqlRetorno, request);

            List<InformacaoPlanilha> Celulas = new List<InformacaoPlanilha>();
            int linha = 1;

            // The title sits in row 1, merged across columns 4 and 5.
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Header1, "Relatório Rebate", true, new ExcelMergeCellClass { FirstCol = 4, FirstRow = linha, LastCol = 5, LastRow = linha }));

            // With a period, that period takes row 2 and the column header moves down one row;
            // without it the header is row 2 and data starts at row 3.
            if (request.PeriodoInicial != null)
            {
                Celulas.Add(new InformacaoPlanilha(++linha, 1, ExcelStyle.Header1, "Período", true));
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Header1, $"{request.PeriodoInicial.Value:dd/MM/yyyy} - {request.PeriodoFinal.Value:dd/MM/yyyy}", true));
            }

            CabecalhoColunas(ref Celulas, ++linha);

            // When the query returns null, neither data rows nor the grand total row are written.
            if (listaDados != null)
            {
                Linhas(ref Celulas, listaDados, ++linha);
            }

            return new PlanilhaExcel(ExcelFileExtension.XLSX, new PlanilhaModel($"RELATORIO_REBATE_{DateTime.Now.ToString("ddMMyyyy")}", Celulas));
        }

        /// <summary>
        /// The six headers line up with the six columns Linhas writes for each record.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas, int linha = 1)
        {
            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.HeaderTotal1, "Revenda", true));
            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.HeaderTotal1, "NroNota", true));
            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.HeaderTotal1, "DescGrupo", true));
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.HeaderTotal1, "PercRebate", true));
            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.HeaderTotal1, "TotalNf", true));
            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.HeaderTotal1, "TotalRebate", true));
        }

        /// <summary>
        /// Writes one row per record starting at linhaInicial, then a grand total. With the header
        /// in row 3 and two records, data fills rows 4 and 5, linhaInicial ends at 6, and the total
        /// goes in row 7, leaving row 6 empty.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<PecGruposItensFiltroModel> linhas, int linhaInicial = 2)
        {
            foreach (var linha in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 1, ExcelStyle.Header1, linha.RazaoSocial, true));
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 2, ExcelStyle.Header1, linha.NroNota, true));
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 3, ExcelStyle.Header1, linha.DescGrupo, true));
                // Text cells pass true as the last argument, while the three numeric values are
                // passed without it.
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 4, ExcelStyle.Header1, linha.PercRebate));
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 5, ExcelStyle.Header1, linha.TotalNf));
                Celulas.Add(new InformacaoPlanilha(linhaInicial, 6, ExcelStyle.Header1, linha.TotalRebate));
                linhaInicial++;
            }

            Celulas.Add(new InformacaoPlanilha(linhaInicial + 1, 5, ExcelStyle.Header1, "Total geral rebate:", true));
            // The grand total adds up the rebates of the rows just written, so it matches the
            // sheet rather than running a new query.
            Celulas.Add(new InformacaoPlanilha(linhaInicial + 1, 6, ExcelStyle.Header1, linhas.Sum(x => x.TotalRebate)));
        }

        #endregion PLANILHA
    }
}

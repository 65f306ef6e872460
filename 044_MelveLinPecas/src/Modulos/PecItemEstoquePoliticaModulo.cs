/*
 * Lists stock items with their public price, four policy prices, available balance and accounting
 * average price, then adds a computed cost, a tax-aware return on the public price and a markup
 * for each price. ObterListaPecItemEstoquePolitica builds extra WHERE clauses from its filters,
 * runs one query through DbContext and hands the rows to CalculaCustosMargens.
 * CalculaCustosMargens loads the tax and revenda parameters once and then calls CalculaMargem and
 * GetMargem for each row. AlteraRegistroPecItemEstoquePoliticaLote saves prices through
 * ProcessaItemIndividual, which deletes, updates and inserts in a fixed order, and can repeat the
 * save in other companies that share the item's public code. Three SelRegistro builders return
 * multi-select pickers for part groups, other companies and inbound invoices.
 */
using MelveLin.DTO;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using Dapper;
using System.ComponentModel.Design;
using MelveLin.Geral.Modulos;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data access and calculations for part price policies; the instance methods use the DbContext
    /// passed to the base class.
    /// </summary>
    public class PecItemEstoquePoliticaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context; the cast picks the
        /// IMelveLinDbContext overload.
        /// </summary>
        public PecItemEstoquePoliticaModulo() : this((IMelveLinDbContext)null)
        {
        }

        public PecItemEstoquePoliticaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Static, so it goes through Conexao.GetInstance() rather than DbContext and needs no
        /// instance; the company number is an int placed straight into the SQL text.
        /// </summary>
        public static List<ObterRevendaOrigemRS> ObterListaRevendas(int empresa)
        {
            var query = $@"SELECT REVENDA Revenda,
                                        NOME_FANTASIA NomeFantasia
                                 FROM GER_REVENDA 
                                 WHERE EMPRESA = {empresa}";
            return Conexao.GetInstance().ObterLista<ObterRevendaOrigemRS>(query, false);
        }

        /// <summary>
        /// Turns one filter value into an SQL literal: trimmed integers stay bare, anything else is
        /// quoted with inner quotes doubled. For example " 12 " becomes 12, "'AB'" loses its outer
        /// quotes and becomes 'AB' again, and O'X becomes 'O''X'. "'12'" fails the integer test and
        /// stays the quoted string '12'.
        /// </summary>
        private static string LiteralSql(string valor)
        {
            string texto = valor.Trim();
            if (long.TryParse(texto, out _))
            {
                return texto;
            }

            if (texto.Length >= 2 && texto.StartsWith("'") && texto.EndsWith("'"))
            {
                texto = texto.Substring(1, texto.Length - 2);
            }

            return "'" + texto.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Splits a comma-separated list, drops blank entries and converts each entry with
        /// LiteralSql, so "3, ,7,A" becomes 3,7,'A'.
        /// </summary>
        private static string ListaSql(string valores)
        {
            return string.Join(",", valores.Split(',').Where(v => v.Trim() != "").Select(LiteralSql));
        }

        /// <summary>
        /// Returns the item rows for one company and revenda, filtered by any non-empty arguments,
        /// with cost and margin fields already filled in when at least one row is found.
        /// </summary>
        public List<PecItemPoliticaResult> ObterListaPecItemEstoquePolitica(int empresa, int revenda, string marca, string grupo, string categoria, string itemEstoquePublico, string descricao, string notaEntrada, IDbTransaction transaction = null)
        {
            // Marca does not count as a filter here, so a call with only a brand throws before any
            // SQL runs.
            if (string.IsNullOrEmpty(grupo) && string.IsNullOrEmpty(categoria) && string.IsNullOrEmpty(itemEstoquePublico) && string.IsNullOrEmpty(descricao) && string.IsNullOrEmpty(notaEntrada))
            {
                throw new BeltaroException("Deverá informar ao menos um filtro");
            }

            // Collects the optional conditions; each one starts with AND because it is appended
            // after the fixed WHERE on company and revenda.
            string parte1 = "";
            if (!string.IsNullOrEmpty(marca))
            {
                // The brand is bound as the :marca parameter, unlike the group and category lists,
                // which are inlined as literals.
                parte1 = parte1 + "AND PIE.MARCA = :marca ";
            }

            if (!string.IsNullOrEmpty(grupo))
            {
                // Multiple groups are accepted as a comma-separated list, e.g. "10,12" gives
                // PIE.GRUPO in (10,12).
                parte1 = parte1 + "AND PIE.GRUPO in (" + ListaSql(grupo) + ") ";
            }

            if (!string.IsNullOrEmpty(categoria))
            {
                parte1 = parte1 + "AND PIE.CATEGORIA in (" + ListaSql(categoria) + ") ";
            }

            if (!string.IsNullOrEmpty(itemEstoquePublico))
            {
                // Prefix match: the bound value is the code followed by %, set when the parameters
                // are built below.
                parte1 = parte1 + "AND PIE.ITEM_ESTOQUE_PUB LIKE :itemEstoquePublicoLike ";
            }

            if (!string.IsNullOrEmpty(descricao))
            {
                // Substring match: the bound value wraps the description in % on both sides.
                parte1 = parte1 + "AND PIE.DES_ITEM_ESTOQUE LIKE :descricaoLike ";
            }

            if (!string.IsNullOrEmpty(notaEntrada))
            {
                // Each comma-separated entry must have at least six dot-separated fields, in the
                // order empresa, revenda, invoice number, series, transaction type and counter; an
                // entry with fewer fields throws IndexOutOfRangeException at inf[5] or earlier.
                string[] notaItens = notaEntrada.Split(',');
                StringBuilder strSelect = new StringBuilder();
                // Marks the first non-blank entry so that OR goes only between the conditions,
                // never before the first one.
                bool primeiraVolta = true;
                foreach (var item in notaItens)
                {
                    if (item.Trim() == "")
                        continue;
                    string[] inf = item.Split('.');

                    // Series and transaction type are always quoted, with quotes doubled but no
                    // trimming, so a numeric series stays a string; the other fields go through
                    // LiteralSql. For example "1.2.345.1.E1.7" gives EMPRESA = 1, REVENDA = 2,
                    // NUMERO_NOTA_FISCAL = 345, SERIE = '1', TIPO_TRANSACAO = 'E1', CONTADOR = 7.
                    strSelect.AppendLine($" {(primeiraVolta ? "" : " OR ")} (EMPRESA = {LiteralSql(inf[0])} AND FMI.REVENDA = {LiteralSql(inf[1])} AND FMI.NUMERO_NOTA_FISCAL = {LiteralSql(inf[2])} AND FMI.SERIE_NOTA_FISCAL = '{inf[3].Replace("'", "''")}' AND FMI.TIPO_TRANSACAO = '{inf[4].Replace("'", "''")}' AND FMI.CONTADOR = {LiteralSql(inf[5])})");
                    primeiraVolta = false;
                }

                // Keeps only items that appear on at least one of the chosen invoices; DISTINCT
                // collapses items listed on several of them.
                parte1 += $" AND PIE.ITEM_ESTOQUE IN (SELECT DISTINCT ITEM_ESTOQUE FROM FAT_MOVIMENTO_ITEM FMI WHERE {strSelect}) ";
            }

            // Splices in the shared available-balance SQL expression, with null turned into 0 and
            // cast to numeric(15,2); the trailing comma places it before the CASE column.
            string montaColunaQtdDisponivel = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelBalcao + " , 0 ) as numeric (15,2) ) QuantidadeDisponivel, ";
            // The inner join to PEC_ITEM_REVENDA limits rows to items that exist for the given
            // revenda. Each of the four policy joins is a LEFT JOIN, so a missing policy gives a
            // null price. PrecoMedioContabil is stock value divided by accounting quantity,
            // rounded to 2 places (150 / 4 = 37.5), or -1 when the quantity is not positive.
            string query = $@"SELECT PIE.ITEM_ESTOQUE ItemEstoque,
								PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.ITEM_EDICAO ItemEdicao,
								PIE.DES_ITEM_ESTOQUE DesItemEstoque,
								PIE.COD_EAN_GTIN CodEanGtin,
								PIE.UTILIZACAO_ITEM UtilizacaoItem,
								PIE.MARCA Marca,
								GM.NOME_MARCA NomeMarca,
								PIE.CATEGORIA Categoria,
								PC.DES_CATEGORIA DesCategoria,
								PIE.GRUPO Grupo,
								PG.DES_GRUPO DesGrupo,
								PIE.GRUPO_DESCONTO GrupoDesconto,
								PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
								GCTE.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoE,
								PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
								GCTS.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoS,
								PIE.UNIDADE_MEDIDA UnidadeMedida,
                                CAST ( PIE.BASE_PIS as numeric (4,0) ) BasePis,
                                CAST ( PIE.BASE_COFINS as numeric (4,0) ) BaseCofins,
								PUM.DES_UNIDADE_MEDIDA DesUnidadeMedida,
								PIP1.VALOR_POLITICA PrecoPolitica1,
								PIP2.VALOR_POLITICA PrecoPolitica2,
								PIP3.VALOR_POLITICA PrecoPolitica3,
								PIP4.VALOR_POLITICA PrecoPolitica4,
                                PIE.PRECO_CUSTO CustoMedio,
                                PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                {montaColunaQtdDisponivel}
                                CASE 
                                    WHEN PIR.QTD_CONTABIL > 0 THEN ROUND ((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL), 2)
	                                ELSE -1
	                            END PrecoMedioContabil
						   FROM PEC_ITEM_ESTOQUE PIE
                           JOIN PEC_ITEM_REVENDA PIR ON PIE.EMPRESA = PIR.EMPRESA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                           LEFT JOIN GER_MARCA GM on (GM.MARCA = PIE.MARCA)
						   LEFT JOIN PEC_CATEGORIA PC on (PC.EMPRESA = PIE.EMPRESA and PC.CATEGORIA = PIE.CATEGORIA)
						   LEFT JOIN PEC_GRUPO PG on (PG.MARCA = PIE.MARCA and PG.GRUPO = PIE.GRUPO)
						   LEFT JOIN GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
						   LEFT JOIN GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
						   LEFT JOIN PEC_UNIDADE_MEDIDA PUM on (PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA)
						   LEFT JOIN PEC_FABRICANTE PF on (PF.CODIGO_FABRICANTE = PIE.CODIGO_FABRICANTE)
						   LEFT JOIN (SELECT PP.EMPRESA, PP.ITEM_ESTOQUE, PP.VALOR_POLITICA FROM PEC_ITEM_ESTOQUE_POLITICA PP WHERE PP.EMPRESA = :empresa AND PP.POLITICA = 1) PIP1 ON (PIP1.EMPRESA = PIE.EMPRESA AND PIP1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						   LEFT JOIN (SELECT PP.EMPRESA, PP.ITEM_ESTOQUE, PP.VALOR_POLITICA FROM PEC_ITEM_ESTOQUE_POLITICA PP WHERE PP.EMPRESA = :empresa AND PP.POLITICA = 2) PIP2 ON (PIP2.EMPRESA = PIE.EMPRESA AND PIP2.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						   LEFT JOIN (SELECT PP.EMPRESA, PP.ITEM_ESTOQUE, PP.VALOR_POLITICA FROM PEC_ITEM_ESTOQUE_POLITICA PP WHERE PP.EMPRESA = :empresa AND PP.POLITICA = 3) PIP3 ON (PIP3.EMPRESA = PIE.EMPRESA AND PIP3.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						   LEFT JOIN (SELECT PP.EMPRESA, PP.ITEM_ESTOQUE, PP.VALOR_POLITICA FROM PEC_ITEM_ESTOQUE_POLITICA PP WHERE PP.EMPRESA = :empresa AND PP.POLITICA = 4) PIP4 ON (PIP4.EMPRESA = PIE.EMPRESA AND PIP4.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  WHERE PIE.EMPRESA = :empresa
                            AND PIR.REVENDA = :revenda
						        {parte1}";

            // All five parameters are always supplied, even when their clause was not added, so
            // the parameter object does not have to change along with the conditions.
            var resConsulta = DbContext.ObterLista<PecItemPoliticaResult>(query, new
            {
                empresa,
                revenda,
                marca,
                itemEstoquePublicoLike = itemEstoquePublico + "%",
                descricaoLike = "%" + descricao + "%"
            }, transaction, true);

            // Costs and margins are computed only when rows came back; a null or empty result is
            // returned as it is.
            if (resConsulta is not null && resConsulta.Count > 0)
            {
                CalculaCustosMargens(empresa, revenda, ref resConsulta);
            }

            return resConsulta;
        }

        /// <summary>
        /// The cost and margin fields are filled in on the rows themselves. The configuration and
        /// parameter objects are built once per call and reused for every row, with the client
        /// parameters for code -1.
        /// </summary>
        private void CalculaCustosMargens(int empresa, int revenda, ref List<PecItemPoliticaResult> res)
        {
            IdentificadorBaseAtendimentoModel cfgBaseAtendimento = GetConfigBaseAtendimento(empresa, revenda);
            ParametrosParaCalculoDeImpostosModel impostos = GetImpostosRentabilidade(cfgBaseAtendimento);
            SelPecaPaiSelectionModulo SelPecaModulo = new SelPecaPaiSelectionModulo();
            ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(empresa, revenda);
            ParametrosClienteParaCodigoTributacaoModel parametrosCliente = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(-1);

            foreach (var item in res)
            {
                // Replaces the PRECO_CUSTO read by the query with the cost calculated for the
                // origin derived from the base configuration.
                item.CustoMedio = SelPecaPaiOrigemModulo.CalculaValorDeCusto(cfgBaseAtendimento, item.ItemEstoque, SelPecaPaiOrigemModulo.TestaOrigem(cfgBaseAtendimento).DepartamentoOrigem());
                // Uses the tax-aware calculation, which returns 0 rather than null when the cost
                // or the public price is missing or zero.
                item.RentabilidadePublico = CalculaMargem(cfgBaseAtendimento, item.CustoMedio, item.PrecoPublicoAtual, item.ItemEstoque, SelPecaModulo, impostos, parametrosRevenda, parametrosCliente);

                // With a null or zero cost the five markup fields are left as the DTO has them;
                // GetMargem would also return null in that case.
                if (item.CustoMedio != null && !item.CustoMedio.Value.IsEqual(0))
                {
                    item.MargemPublico = GetMargem(item.CustoMedio, item.PrecoPublicoAtual);
                    item.MargemPolitica1 = GetMargem(item.CustoMedio, item.PrecoPolitica1);
                    item.MargemPolitica2 = GetMargem(item.CustoMedio, item.PrecoPolitica2);
                    item.MargemPolitica3 = GetMargem(item.CustoMedio, item.PrecoPolitica3);
                    item.MargemPolitica4 = GetMargem(item.CustoMedio, item.PrecoPolitica4);
                }
            }
        }

        /// <summary>
        /// Markup over cost as a percentage, rounded to 2 places: cost 80 and price 100 give (100 -
        /// 80) * 100 / 80 = 25. Returns null when either value is missing or the cost is zero,
        /// which also avoids dividing by zero.
        /// </summary>
        private double? GetMargem(double? custo, double? venda)
        {
            if (custo == null || venda == null || custo.Value.IsEqual(0))
            {
                return null;
            }

            return Math.Round((venda.Value - custo.Value) * 100 / custo.Value, 2);
        }

        /// <summary>
        /// Every margin path in this class builds the same configuration from company, revenda and
        /// a fixed origin code.
        /// </summary>
        private IdentificadorBaseAtendimentoModel GetConfigBaseAtendimento(int empresa, int revenda)
        {
            return new IdentificadorBaseAtendimentoModel
            {
                Empresa = empresa,
                Revenda = revenda,
                CodigoOrigem = 7
            };
        }

        /// <summary>
        /// The list path keeps the defaults (no contact, empty transaction type); the public
        /// CalculaMargem passes the values from the request.
        /// </summary>
        private ParametrosParaCalculoDeImpostosModel GetImpostosRentabilidade(IdentificadorBaseAtendimentoModel cfgBaseAtendimento, long? contato = null, string TipoTransacao = "")
        {
            SelPecaPaiSelectionModulo selModulo = new SelPecaPaiSelectionModulo();
            return selModulo.CalculaParametrosParaCalculoDoImposto(cfgBaseAtendimento, contato, TipoTransacao, null);
        }

        /// <summary>
        /// Works out the return for one request; a client code of zero or less becomes -1, the same
        /// code the list path uses.
        /// </summary>
        public double? CalculaMargem(Pecas.Model.CalculaMargemRequest request)
        {
            int codigoCliente = -1;
            if (request.CodigoCliente > 0)
            {
                codigoCliente = request.CodigoCliente;
            }

            IdentificadorBaseAtendimentoModel cfgBaseAtendimento = GetConfigBaseAtendimento(request.Empresa, request.Revenda);
            ParametrosParaCalculoDeImpostosModel impostos = GetImpostosRentabilidade(cfgBaseAtendimento, request.Contato, request.TipoTransacao);
            SelPecaPaiSelectionModulo SelPecaModulo = new SelPecaPaiSelectionModulo();
            ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(request.Empresa, request.Revenda);
            ParametrosClienteParaCodigoTributacaoModel parametrosCliente = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(codigoCliente);

            return CalculaMargem(cfgBaseAtendimento, request.Custo, request.Venda, request.ItemEstoque, SelPecaModulo, impostos, parametrosRevenda, parametrosCliente, request.Contato);
        }

        /// <summary>
        /// Return as a percentage of the sale price: the taxes on the sale value go to
        /// CalculaRentabilidade together with the cost, and the result is divided by the sale and
        /// multiplied by 100. For example, a return of 12 on a sale of 100 gives 12. Missing or
        /// zero inputs give 0, which also avoids dividing by zero.
        /// </summary>
        private double? CalculaMargem(IdentificadorBaseAtendimentoModel configuracaoOrigem, double? Fcusto, double? Fvenda, int itemEstoque, SelPecaPaiSelectionModulo selPecaModulo, ParametrosParaCalculoDeImpostosModel parametrosImposto, ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda, ParametrosClienteParaCodigoTributacaoModel parametrosCliente, long? Contato = -1)
        {
            if (Fcusto == null || Fcusto.Value.IsEqual(0) || Fvenda == null || Fvenda.Value.IsEqual(0))
            {
                return 0;
            }

            double custo = Fcusto.Value;
            double venda = Fvenda.Value;

            PecItemImpostosModel impostos;
            impostos = selPecaModulo.CalculaValorDeImpostosOtimizado(
                configuracaoOrigem,
                venda,
                0,
                1,
                0,
                itemEstoque,
                Contato,
                parametrosImposto,
                parametrosRevenda,
                parametrosCliente,
                null,
                false);

            // The percentage is rounded by CNPUtils.RoundToCNP with -2 as its second argument.
            return CNPUtils.RoundToCNP(SelPecaPaiSelectionModulo.CalculaRentabilidade(venda, custo, impostos) / venda * 100, -2);
        }

        /// <summary>
        /// Inserts one policy price row whose named parameters are bound from the model's
        /// properties; a constraint violation surfaces as the exception from Execute.
        /// </summary>
        public string CriaRegistroPecItemEstoquePolitica(PecItemEstoquePoliticaModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO PEC_ITEM_ESTOQUE_POLITICA (EMPRESA,
					ITEM_ESTOQUE,
					POLITICA,
					VALOR_POLITICA) VALUES (:Empresa,
					:ItemEstoque,
					:Politica,
					:ValorPolitica)";

            // Zero affected rows is reported only through the returned text and is not treated as
            // an error.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Replaces all policy prices of one item. The delete runs first, so inserting policies 1
        /// to 4 cannot collide with old rows, and all steps use the given transaction. A row is
        /// inserted for each of the four policies even when its value is null, and a null public
        /// price is written as null.
        /// </summary>
        private void ProcessaItemIndividual(int empresa, int itemEstoque, double? precoPublico, double? valorPolitica1, double? valorPolitica2, double? valorPolitica3, double? valorPolitica4, IDbTransaction transaction = null)
        {
            var queryDelete = "DELETE FROM PEC_ITEM_ESTOQUE_POLITICA WHERE EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";
            var queryUpdate = "UPDATE PEC_ITEM_ESTOQUE SET PRECO_PUBLICO_ATUAL = :PrecoPublico WHERE EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque";
            PecItemEstoquePoliticaModel queryCreate = null;
            DbContext.ExecuteCommand(queryDelete, new
            {
                Empresa = empresa,
                ItemEstoque = itemEstoque
            }, transaction);

            DbContext.ExecuteCommand(queryUpdate, new
            {
                Empresa = empresa,
                ItemEstoque = itemEstoque,
                PrecoPublico = precoPublico
            }, transaction);

            // Set by the switch on each pass, so every model gets the value that matches its
            // policy number.
            double? VALOR_POLITICA = null;
            for (var politica = 1; politica <= 4; politica++)
            {
                try
                {
                    switch (politica)
                    {
                        case 1: VALOR_POLITICA = valorPolitica1; break;
                        case 2: VALOR_POLITICA = valorPolitica2; break;
                        case 3: VALOR_POLITICA = valorPolitica3; break;
                        case 4: VALOR_POLITICA = valorPolitica4; break;
                    }
                    queryCreate = new PecItemEstoquePoliticaModel
                    {
                        Empresa = empresa,
                        ItemEstoque = itemEstoque,
                        Politica = politica,
                        ValorPolitica = VALOR_POLITICA
                    };


                    // The returned message is ignored, so an insert that affects no rows goes
                    // unnoticed.
                    this.CriaRegistroPecItemEstoquePolitica(new PecItemEstoquePoliticaUpdateModel(queryCreate), transaction);
                }
                catch (Exception ex)
                {
                    // Only insert failures are wrapped here; failures in the delete or the update
                    // propagate unchanged.
                    throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE_POLITICA'." +
                                            "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
                }

            }
        }

        /// <summary>
        /// Saves each item in the request's company and then, when EmpresasReplicar is given, in
        /// each listed company. The first count in the message is the size of the item list.
        /// </summary>
        public string AlteraRegistroPecItemEstoquePoliticaLote(ItemPoliticaAtualizaRequest registro, IDbTransaction transaction = null)
        {
            foreach (var item in registro.ItensAtualizacao)
            {
                ProcessaItemIndividual(registro.Empresa, item.ItemEstoque, item.PrecoPublico,
                    item.ValorPolitica1, item.ValorPolitica2, item.ValorPolitica3, item.ValorPolitica4, transaction);
            }

            string retorno = $"[{registro.ItensAtualizacao.Count}] Itens atualizados com sucesso";

            // Replication is skipped when the list is null or empty; blank entries inside it are
            // skipped below.
            if (registro.EmpresasReplicar is not null && registro.EmpresasReplicar.Length > 0)
            {
                var qtdCopiados = 0;
                string[] empresas = registro.EmpresasReplicar.Split(',');
                // Finds the item in the target company that has the same ITEM_ESTOQUE_PUB as the
                // original item; the subquery must return at most one row.
                var qryBuscaItens = @"SELECT ITEM_ESTOQUE 
                                   FROM PEC_ITEM_ESTOQUE PIE
                                  WHERE PIE.EMPRESA = :EmpresaCopiar
                                    AND PIE.ITEM_ESTOQUE_PUB = (SELECT ITEM_ESTOQUE_PUB 
                                                                  FROM PEC_ITEM_ESTOQUE 
					                                     WHERE ITEM_ESTOQUE = :ItemEstoqueOriginal
					                                       AND EMPRESA = :EmpresaOriginal)";
                foreach (string empresa in empresas)
                {
                    if (empresa.Trim() == "") continue;
                    // Convert.ToInt32 accepts surrounding spaces but throws FormatException on
                    // non-numeric text.
                    int empresaCopiar = Convert.ToInt32(empresa);
                    foreach (var item in registro.ItensAtualizacao)
                    {
                        // This lookup is given null as its transaction, while the writes below use
                        // the one passed in.
                        var itemToCopiar = DbContext.ExecuteScalar<int?>(qryBuscaItens, new
                        {
                            EmpresaCopiar = empresaCopiar,
                            ItemEstoqueOriginal = item.ItemEstoque,
                            EmpresaOriginal = registro.Empresa
                        }, null);

                        // Items with no match in the target company are skipped without an error
                        // and are not counted; qtdCopiados counts item-and-company pairs, so 2
                        // items in 3 companies can give up to 6.
                        if (itemToCopiar.HasValue)
                        {
                            ProcessaItemIndividual(empresaCopiar, itemToCopiar.Value, item.PrecoPublico,
                                item.ValorPolitica1, item.ValorPolitica2, item.ValorPolitica3, item.ValorPolitica4, transaction);
                            qtdCopiados++;
                        }
                    }
                }

                // For example: "[3] Itens atualizados com sucesso. [5] Itens modificados nas
                // demais empresas".
                retorno += $". [{qtdCopiados}] Itens modificados nas demais empresas";
            }

            return retorno;
        }

        /// <summary>
        /// Builds and runs a multi-select picker of the part groups of the request's company,
        /// ordered by description, with the given selection pre-marked; execute() runs before the
        /// object is returned.
        /// </summary>
        public SelRegistro SelRegistroGrupoPeca(GrupoPecaSelRegistro request)
        {
            SelRegistro selGrupoPeca = new SelRegistro();
            selGrupoPeca.fChaveTipoString = false;
            selGrupoPeca.fSeparadorCampo = ".";
            selGrupoPeca.fSeparadorRegistro = ",";
            selGrupoPeca.fCampoChave = "Grupo";
            selGrupoPeca.fCaption = "Selecione um Registro";
            selGrupoPeca.Colunas = new string[]{"Grupo","Marca","Descrição"};
            selGrupoPeca.fCommandText = (string)$@"select GRUPO, MARCA, DES_GRUPO
                                            from PEC_GRUPO 
                                           where EMPRESA = {request.Empresa}
                                           order by DES_GRUPO";
            selGrupoPeca.fIndice = 0;
            selGrupoPeca.fMultiplaEscolha = true;
            selGrupoPeca.fSelecionados = request.Selecionados;
            selGrupoPeca.execute();
            return selGrupoPeca;
        }

        /// <summary>
        /// Builds and runs a multi-select picker of every company except the current one, each
        /// labelled with the brand and company name of its lowest-numbered revenda.
        /// </summary>
        public SelRegistro SelRegistroEmpresa(EmpresaSelRegistro request)
        {
            SelRegistro selGrupoPeca = new SelRegistro();
            selGrupoPeca.fChaveTipoString = false;
            selGrupoPeca.fSeparadorCampo = ".";
            selGrupoPeca.fSeparadorRegistro = ",";
            selGrupoPeca.fCampoChave = "Empresa";
            selGrupoPeca.fCaption = "Selecione um Registro";
            selGrupoPeca.Colunas = new string[] { "Empresa", "Primeira Revenda" };
            // Label in the form "[brand] company name"; + concatenates strings on SQL Server, and
            // the Oracle branch swaps in ||.
            var concat = "'[' + R2.MARCA + '] ' + R2.RAZAO_SOCIAL";
            if (DbContext.IsOracle())
            {
                concat = "'[' || R2.MARCA || '] ' || R2.RAZAO_SOCIAL";
            }
            selGrupoPeca.fCommandText = (string)$@"SELECT EMP.EMPRESA, REV.NOME 
                                            FROM GER_EMPRESA EMP,
                                            (SELECT R2.EMPRESA, 
		                                            {concat} NOME
                                               FROM GER_REVENDA R2
                                            , (SELECT R1.EMPRESA, MIN(R1.REVENDA) AS REVENDA 
                                                 FROM GER_REVENDA R1 
                                                GROUP BY R1.EMPRESA) RS 
                                              WHERE RS.EMPRESA = R2.EMPRESA AND RS.REVENDA = R2.REVENDA) REV
                                             WHERE REV.EMPRESA = EMP.EMPRESA
                                               AND EMP.EMPRESA <> {request.EmpresaAtual}";
            selGrupoPeca.fIndice = 0;
            selGrupoPeca.fMultiplaEscolha = true;
            selGrupoPeca.fSelecionados = request.Selecionados;
            selGrupoPeca.execute();
            return selGrupoPeca;
        }

        /// <summary>
        /// Builds and runs a multi-select picker of at most 100 invoices for the request's company
        /// and revenda, filtered by the shown transaction-type and status codes and sorted by date,
        /// newest first.
        /// </summary>
        public SelRegistro SelRegistroNotaEntrada(NotaEntradaPecaSelRegistro request)
        {
            SelRegistro selGrupoPeca = new SelRegistro();
            selGrupoPeca.fChaveTipoString = false;
            selGrupoPeca.fSeparadorCampo = ".";
            selGrupoPeca.fSeparadorRegistro = ",";
            // The key fields are in the same order as the six dot-separated fields that
            // ObterListaPecItemEstoquePolitica reads from notaEntrada.
            selGrupoPeca.fCampoChave = "Empresa;Revenda;NF;Série;Transação;Contador";
            selGrupoPeca.fCaption = "Selecione a(s) Nota(s)";
            selGrupoPeca.Colunas = new string[]{"NF","Série","Transação", "Data", "Fornecedor" , "Empresa", "Revenda", "Contador"};

            bool isSqlServer = DbContext.IsSqlServer();

            // The row limit uses TOP on SQL Server and ROWNUM in the WHERE clause otherwise,
            // chosen by the IsSqlServer check above.
            selGrupoPeca.fCommandText = $@"SELECT {(isSqlServer ? " TOP 100 " : "")}
                                                 FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.TIPO_TRANSACAO, FMC.DTA_ENTRADA_SAIDA, FC.NOME, FMC.EMPRESA, FMC.REVENDA, FMC.CONTADOR
                                            FROM FAT_MOVIMENTO_CAPA FMC,
                                                 FAT_TIPO_TRANSACAO FTT,
                                                 FAT_CLIENTE FC
                                           WHERE FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                             AND FC.CLIENTE = FMC.CLIENTE
                                             AND FMC.EMPRESA = {request.Empresa}
                                             AND FMC.REVENDA = {request.Revenda}
                                             AND FTT.UTILIZA_PECAS = 'S'
                                             AND FTT.TIPO = 'E'
                                             AND FTT.SUBTIPO_TRANSACAO = 'N'
                                             AND FMC.STATUS = 'F'
                                             {(!isSqlServer ? " AND ROWNUM <= 100 " : "")}
                                             ORDER BY FMC.DTA_ENTRADA_SAIDA DESC";

            selGrupoPeca.fIndice = 0;
            selGrupoPeca.fMultiplaEscolha = true;
            selGrupoPeca.fSelecionados = request.Selecionados;
            selGrupoPeca.execute();
            return selGrupoPeca;
        }
    }
}

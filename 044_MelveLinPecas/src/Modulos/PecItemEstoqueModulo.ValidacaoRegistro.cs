/*
 * Updates a stock item from the simplified form and provides the validation and query-building
 * helpers that path needs. AlteraRegistroItemSimplificado loads the stored row with the SQL from
 * ObterQueryItemEstoque, builds a fresh item from the form, then runs
 * ValidaRegistroPecItemEstoque, which checks permissions, adjusts fields through
 * ValidaAlgunsCamposPecItemEstoque and ValidaAlgunsCamposStringPecItemEstoque, and enforces
 * required fields. The validated object is the parameter source for the UPDATE. The stored row
 * serves as the before image for the change log and as the reference for detecting a price change.
 * The update, the log and the minimum-balance record share one transaction.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Linq;
using Dapper;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        #region Atualizar Registro
        /// <summary>
        /// Returns REG_ATUALIZADO when the row was changed and NENHUM_REG_ATUALIZADO when the
        /// UPDATE matched no row; a missing payload or missing item raises an exception instead.
        /// </summary>
        public string AlteraRegistroItemSimplificado(PecCadastroItemSimplificadoModel dados)
        {
            if (dados == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, 412);
            }

            // The stored row is looked up by company, item and branch; the branch only affects the
            // joined PEC_ITEM_REVENDA columns.
            var query = ObterQueryItemEstoque(new FiltroItemModel
            {
                Empresa = dados.Identificador.IdentificadorBase.Empresa,
                CodigoItem = dados.Identificador.ItemEstoque,
                Revenda = dados.Identificador.IdentificadorBase.Revenda
            });

            var itemEstoqueOld = DbContext.Obter<PecItemEstoque>(query, true);

            if (itemEstoqueOld == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, 412);
            }

            // A new object is built rather than editing the loaded one, so itemEstoqueOld keeps
            // the stored values for the comparison and the log. The registration date is carried
            // over because the price-date fallback during validation reads it.
            PecItemEstoque itemEstoque = new PecItemEstoque { DtaDoCadastro = itemEstoqueOld.DtaDoCadastro, PctMargemLucroItem = dados.PctMargemLucroItem };
            itemEstoque = pecItemEstoqueFuncoes.InfoRegistroItemSimplificado(itemEstoque, dados);

            // "A" selects the update rules, which compare the new item with itemEstoqueOld.
            var dadosAtualiza = ValidaRegistroPecItemEstoque(itemEstoque, dados.Identificador.IdentificadorBase, "A", itemEstoqueOld);

            var querySql = $@"UPDATE PEC_ITEM_ESTOQUE SET 
                            ITEM_ESTOQUE_PUB = :ItemEstoquePub,
                            ITEM_EDICAO = :ItemEdicao,
                            MARCA = :Marca,
                            GRUPO = :Grupo,
	                        GRUPO_DESCONTO = :GrupoDesconto,
	                        DES_ITEM_ESTOQUE = :DesItemEstoque,
	                        PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual,";
            // The price-history columns are written only when validation set a current-price date,
            // which happens when the public price moved by more than 0.005. Otherwise those
            // columns keep their stored values.
            if (dadosAtualiza.DtaPrecoAtual.HasValue)
            {
                querySql += "DTA_PRECO_ATUAL = :DtaPrecoAtual,";
                querySql += "PRECO_PUBLICO_ANTER = :PrecoPublicoAnter,";
                querySql += "DTA_PRECO_ANTER = :DtaPrecoAnter,";
            }
            querySql += $@"    PRECO_GARANTIA = :PrecoGarantia,
	                        ALIQUOTA_IPI = :AliquotaIpi,
	                        QTD_EMBALAGEM = :QtdEmbalagem,
	                        PESO_ITEM = :PesoItem,
	                        CODIGO_TRIBUTACAO_E = :CodigoTributacaoE,
	                        CODIGO_TRIBUTACAO_S = :CodigoTributacaoS,
	                        UNIDADE_MEDIDA = :UnidadeMedida,
	                        CATEGORIA = :Categoria,
	                        PRECO_A_VISTA = :PrecoAVista,
	                        POSICAO_FISCAL = :PosicaoFiscal,
	                        BASE_PIS = :BasePis,
	                        BASE_COFINS = :BaseCofins,
	                        PCT_PIS_IMPORTA = :PctPisImporta,
	                        PCT_COFINS_IMPORTA = :PctCofinsImporta,
	                        PCT_LUCRO_ITEM = :PctMargemLucroItem,
	                        ORIGEM_PECA = :OrigemPeca,
	                        IMPOSTO_IMPORTACAO = :ImpostoImportacao,
	                        ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins,
	                        CEST = :Cest,
                            CODIGO_EXTARIFARIO = :CodigoExtarifario,
	                        UNIDADE_MEDIDA_CONVERSAO = :UnidadeMedidaConversao,
                            COD_EAN_GTIN = :CodEanGtin,
                            COD_EAN_TRIB_GTIN = :CodEanTribGtin,
	                        COD_SEGMENTO_NCM = :CodSegmentoNcm,
                            UTILIZACAO_ITEM = :UtilizacaoItem,
                            ITEM_CORINGA = :ItemCoringa
                      WHERE EMPRESA = {dados.Identificador.IdentificadorBase.Empresa}
                        AND ITEM_ESTOQUE = {dados.Identificador.ItemEstoque}";


            // Grouping the update, the log and the minimum-balance record in one transaction means
            // an error in any of them rolls back all three.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                if (DbContext.Execute(querySql, dadosAtualiza, transaction) > 0)
                {
                    // The log key is "empresa-item", for example company 1 and item 2500 give
                    // "1-2500". Both the old and the new object are passed so the change can be
                    // recorded.
                    funcoesGerais.GravaLogAlteracao(dadosAtualiza.Empresa, 1, "A", PEC_ITEM_ESTOQUE, $"{dadosAtualiza.Empresa}-{dadosAtualiza.ItemEstoque}", itemEstoqueOld, dadosAtualiza, transaction);

                    // A missing minimum balance is sent as 0.
                    moduloItemRevenda.CriaNovoRegistroSaldoMinimo(dados.Identificador.IdentificadorBase.Empresa, dados.Identificador.IdentificadorBase.Revenda, dados.Identificador.ItemEstoque, dados.SaldoMinimo ?? 0, transaction);
                    DbContext.CommitTransaction();

                    // PrecoPublicoAnter is filled when validation detected a price change, so a
                    // history entry is written only for real price moves. Its date falls back to
                    // now when none was set.
                    if (dadosAtualiza.PrecoPublicoAnter > 0)
                    {
                        pecPrecoHistoricoModulo.GravaPrecoHistorico(dadosAtualiza.Empresa, dadosAtualiza.ItemEstoque, dadosAtualiza.PrecoPublicoAnter.Value, dadosAtualiza.DtaPrecoAnter ?? DateTime.Now, transaction);
                    }

                    return REG_ATUALIZADO;
                }

                return NENHUM_REG_ATUALIZADO;
            }
            catch (Exception e)
            {
                // Any failure in the block is rolled back and rethrown with the original exception
                // text appended to the message.
                DbContext.RollbackTransaction();
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }
        #endregion

        #region Obtem Códigos

        /// <summary>
        /// The group's classification mask, read from PEC_GRUPO by brand and group, drives
        /// InverteItem. The result then passes through Ascii_Ebcdic before it is returned.
        /// </summary>
        public string GeraCodigoInvertido(string item_estoque_pub, string marca, int grupo, IDbTransaction transaction = null)
        {
            var query = $@"SELECT MASCARA_CLASSIFICACAO
                            FROM PEC_GRUPO
                           WHERE MARCA = :Marca
                             AND GRUPO = :Grupo";
            var mascaraClassi = DbContext.ObterScalar<string>(query, new { Marca = marca, Grupo = grupo }, transaction);

            return Ascii_Ebcdic(InverteItem(item_estoque_pub, mascaraClassi));
        }

        /// <summary>
        /// Reads the discount group tied to a category of the company. Validation uses it to
        /// restrict which discount group an item may carry.
        /// </summary>
        public string BuscaGrupoDesconto(int Empresa, int Categoria, IDbTransaction transaction = null)
        {
            var query = $@"SELECT GRUPO_DESCONTO FROM PEC_CATEGORIA WHERE EMPRESA = :Empresa AND CATEGORIA = :Categoria";

            return DbContext.ObterScalar<string>(query, new { Empresa = Empresa, Categoria = Categoria }, transaction);
        }
        #endregion

        #region Validar Dados do Item

        /// <summary>
        /// Runs in a fixed order: permission check, the field adjustments that may raise errors or
        /// derive prices and dates, the NCM requirement, the required fields, the price ranges, and
        /// then the derived defaults. Because the helpers return the same instance they receive,
        /// dados and dadosPec are one object, so changes through dadosPec are seen by the later
        /// checks on dados.
        /// </summary>
        private PecItemEstoque ValidaRegistroPecItemEstoque(PecItemEstoque dados, IdentificadorBaseAtendimentoModel identificador, string tipo, PecItemEstoque dadosOld = null, IDbTransaction transaction = null)
        {
            PermissaoFuncoesPecItemEstoque(identificador, transaction);

            PecItemEstoque dadosPec = ValidaAlgunsCamposPecItemEstoque(dados, identificador, tipo, dadosOld, transaction);

            // The NCM (PosicaoFiscal) is required only when the company and branch settings demand
            // it.
            if (ObrigaInformarNcm(identificador.Empresa, identificador.Revenda, transaction))
            {
                if (dados.PosicaoFiscal == null)
                {
                    throw new BeltaroException("É necessário informar o NCM para continuar a operação.", null, 412);
                }
            }

            // PIS and COFINS bases are always required, whatever the branch settings.
            if (dados.BasePis == null || dados.BaseCofins == null)
            {
                throw new BeltaroException("[Erro 2169] Necessário Informar BASE PIS e BASE COFINS.", null, 412);
            }
            if (string.IsNullOrEmpty(dados.Marca))
            {
                throw new BeltaroException("Necessário Informar Marca.", null, 412);
            }
            if (string.IsNullOrEmpty(dados.GrupoDesconto))
            {
                throw new BeltaroException("Necessário Informar Grupo de Desconto.", null, 412);
            }
            if (string.IsNullOrEmpty(dados.UnidadeMedida))
            {
                throw new BeltaroException("Necessário Informar Unidade de Medida.", null, 412);
            }
            if (string.IsNullOrEmpty(dados.ItemEstoquePub))
            {
                throw new BeltaroException("Necessário Informar Código do Fabricante.", null, 412);
            }
            if (string.IsNullOrEmpty(dados.DesItemEstoque))
            {
                throw new BeltaroException("Necessário Informar Descrição do item.", null, 412);
            }
            // A zero public price is accepted; only negative prices are rejected.
            if (dados.PrecoPublicoAtual < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço Público.", null, 412);
            }

            // A missing or zero cash price takes the public price, for example null with a public
            // price of 50.00 becomes 50.00. That happens before the negative check below, which
            // therefore sees the derived value.
            if (dados.PrecoAVista == null || dados.PrecoAVista == 0)
            {
                dadosPec.PrecoAVista = dados.PrecoPublicoAtual;
            }
            if (dados.PrecoAVista < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço À Vista.", null, 412);
            }
            if (dados.PrecoGarantia < 0)
            {
                throw new BeltaroException("Valor inválido para o Preço de Garantia.", null, 412);
            }

            // A code already supplied is kept; otherwise one is generated from the public code,
            // brand and group.
            if (string.IsNullOrEmpty(dados.CodigoInvertido))
            {
                dadosPec.CodigoInvertido = GeraCodigoInvertido(dados.ItemEstoquePub, dados.Marca, dados.Grupo, transaction);
            }

            return dadosPec;
        }

        /// <summary>
        /// Applies the type-specific rules: "A" (update) needs dadosOld and may derive the
        /// previous-price fields, "I" (insert) assigns the item number and the approval flag. Any
        /// other type gets only the shared discount-group check and the string defaults.
        /// </summary>
        private PecItemEstoque ValidaAlgunsCamposPecItemEstoque(PecItemEstoque dados, IdentificadorBaseAtendimentoModel identificador, string tipo, PecItemEstoque dadosOld = null, IDbTransaction transaction = null)
        {
            // When the category has a discount group, the item's must match it exactly; when the
            // category has none, any discount group passes.
            var grupoDesconto = BuscaGrupoDesconto(identificador.Empresa, dados.Categoria, transaction);
            if (string.IsNullOrEmpty(grupoDesconto) == false)
            {
                if (grupoDesconto != dados.GrupoDesconto)
                {
                    throw new BeltaroException("Grupo de Desconto não permitido para essa categoria.", null, 412);
                }
            }

            if (tipo == "A")
            {
                // Changing either the edition code or the public code requires permission function
                // 88 for the user.
                if (dados.ItemEdicao != dadosOld.ItemEdicao || dados.ItemEstoquePub != dadosOld.ItemEstoquePub)
                {
                    if (!funcoesGerais.PermissaoFuncao(identificador.Usuario, 88, transaction))
                    {
                        throw new BeltaroException("[Erro 2232] Usuário não possui permissão para alterar código público do item. (Função: 88)", string.Empty, null, 412);
                    }
                }

                // The price counts as changed when the new and stored prices differ by more than
                // 0.005. For example, 10.000 to 10.004 leaves the history alone, while 10.00 to
                // 10.50 moves 10.00 into PrecoPublicoAnter.
                if (!(0 <= Math.Abs(dados.PrecoPublicoAtual - dadosOld.PrecoPublicoAtual)
                    && Math.Abs(dados.PrecoPublicoAtual - dadosOld.PrecoPublicoAtual) <= 0.005m))
                {
                    dados.PrecoPublicoAnter = dadosOld.PrecoPublicoAtual;
                    // The previous-price date falls back from the stored current-price date to the
                    // registration date and then to now.
                    dados.DtaPrecoAnter = dadosOld.DtaPrecoAtual ?? dadosOld.DtaDoCadastro ?? DateTime.Now;
                    dados.DtaPrecoAtual = DateTime.Now;
                }
            }

            if (tipo == "I")
            {
                // The new item number comes from the shared transaction-number sequence for
                // PEC_ITEM_ESTOQUE.ITEM_ESTOQUE, within the caller's transaction.
                dados.ItemEstoque = funcoesGerais.BuscaProximoNumeroTran(identificador.Empresa, 1, PEC_ITEM_ESTOQUE, ITEM_ESTOQUE, 1, "", 0, transaction);

                dados.DtaDoCadastro = dados.DtaDoCadastro ?? DateTime.Now;

                // COALESCE makes a branch with no setting behave as 'N', so new items need
                // approval only when the branch flag is explicitly 'S'.
                var queryAprovaNovoProduto = "SELECT COALESCE(APROVACAO_NOVO_PRODUTO,'N') FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";
                if (DbContext.ObterScalar<char>(queryAprovaNovoProduto, new { Empresa = identificador.Empresa, Revenda = identificador.Revenda }, transaction) == 'S')
                {
                    dados.PendenteAprovacao = 'S';
                }
            }

            dados = ValidaAlgunsCamposStringPecItemEstoque(dados);

            return dados;
        }
        /// <summary>
        /// Fills defaults only for empty or null fields, so values already on the item are never
        /// overwritten: Situacao 'A', AcrescimoDesconto 'S', ManufaturaPropriaTerceiros 'T',
        /// ArredondaTrunca 'T', BaseDaTroca 'N'.
        /// </summary>
        private PecItemEstoque ValidaAlgunsCamposStringPecItemEstoque(PecItemEstoque dados)
        {
            if (string.IsNullOrEmpty(dados.ItemEdicao))
            {
                dados.ItemEdicao = CNPComponentes.CNPUtils.Copy(dados.ItemEstoquePub, 0, dados.ItemEstoquePub.IndexOf('_') - 1);
            }

            if (dados.Situacao == null)
            {
                dados.Situacao = 'A';
            }

            if (dados.AcrescimoDesconto == null)
            {
                dados.AcrescimoDesconto = 'S';
            }

            if (dados.ManufaturaPropriaTerceiros == null)
            {
                dados.ManufaturaPropriaTerceiros = 'T';
            }

            if (dados.ArredondaTrunca == null)
            {
                dados.ArredondaTrunca = 'T';
            }

            if (dados.BaseDaTroca == null)
            {
                dados.BaseDaTroca = 'N';
            }

            return dados;
        }
        #endregion

        #region Obtem Dados

        /// <summary>
        /// Returns the SQL text only; company, branch and the filter values are written into the
        /// text, and the caller runs it. The same query serves the single-item lookup (CodigoItem)
        /// and list searches.
        /// </summary>
        public string ObterQueryItemEstoque(FiltroItemModel filtro)
        {
            var query = @" SELECT
	                            PIE.EMPRESA as Empresa,
	                            PIE.ITEM_ESTOQUE as ItemEstoque,
	                            PIE.MARCA as Marca,
                                PIE.GRUPO as Grupo,
	                            PIE.GRUPO_DESCONTO as GrupoDesconto,
	                            PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
	                            PIE.CODIGO_INVERTIDO as CodigoInvertido,
	                            PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
	                            PIE.PRECO_PUBLICO_ATUAL as PrecoPublicoAtual,
                                PIE.PRECO_PUBLICO_ANTER as PrecoPublicoAnter,
	                            PIE.PRECO_GARANTIA as PrecoGarantia,
	                            PIE.ALIQUOTA_IPI as AliquotaIpi,
	                            PIE.QTD_EMBALAGEM as QtdEmbalagem,
	                            PIE.PESO_ITEM as PesoItem,
	                            PIE.PRECO_CUSTO as PrecoCusto,
	                            PIE.CODIGO_TRIBUTACAO_E as CodigoTributacaoE,
	                            PIE.CODIGO_TRIBUTACAO_S as CodigoTributacaoS,
	                            PIE.UNIDADE_MEDIDA as UnidadeMedida,
	                            PIE.CATEGORIA as Categoria,
	                            PIE.DTA_PRECO_ATUAL as DtaPrecoAtual,
                                PIE.DTA_PRECO_ANTER as DtaPrecoAnter,
	                            PIE.PRECO_A_VISTA as PrecoAVista,
	                            PIE.POSICAO_FISCAL as PosicaoFiscal,
	                            PIE.BASE_PIS as BasePis,
	                            PIE.BASE_COFINS as BaseCofins,
	                            PIE.DTA_DO_CADASTRO as DtaDoCadastro,
	                            PIE.IPI_VENDA as IpiVenda,
	                            PIE.SITUACAO as Situacao,
	                            PIE.ITEM_EDICAO as ItemEdicao,
	                            PIE.PCT_PIS_IMPORTA as PctPisImporta,
	                            PIE.PCT_COFINS_IMPORTA as PctCofinsImporta,
	                            PIE.ORIGEM_PECA as OrigemPeca,
                                PIE.CODIGO_EXTARIFARIO as CodigoExtarifario,
	                            PIE.IMPOSTO_IMPORTACAO as ImpostoImportacao,
	                            PIE.ALIQ_MAJORACAO_COFINS as AliqMajoracaoCofins,
	                            PIE.CEST as Cest,
	                            PIE.UNIDADE_MEDIDA_CONVERSAO as UnidadeMedidaConversao,
                                PIE.COD_EAN_GTIN as CodEanGtin,
                                PIE.COD_EAN_TRIB_GTIN as CodEanTribGtin,
	                            PIE.COD_SEGMENTO_NCM as CodSegmentoNcm,
                                PIE.UTILIZACAO_ITEM as UtilizacaoItem,
                                PIE.PCT_LUCRO_ITEM as PctMargemLucroItem,
                                PIR.SALDO_MINIMO as SaldoMinimo,
                                PG.DES_GRUPO as DesGrupo,
                                GM.NOME_MARCA as DesMarca,
                                PC.DES_CATEGORIA as DesCategoria,
                                PIE.CODIGO_REFERENCIA_FABRICA CodigoReferenciaFabrica,
                                COALESCE( PIE.ITEM_CORINGA, 'N' ) as ItemCoringa,
                                PIR.LOCACAO_ZONA Zona,
                                PIR.LOCACAO_RUA Rua,
                                PIR.LOCACAO_ESTANTE Estante,
                                PIR.LOCACAO_PRATELEIRA Prateleira,
                                PIR.LOCACAO_NUMERO Numero,
                                PIR.LOCACAO_ZONA ZonaAlternativa,
                                PIR.LOCACAO_RUA RuaAlternativa,
                                PIR.LOCACAO_ESTANTE EstanteAlternativa,
                                PIR.LOCACAO_PRATELEIRA PrateleiraAlternativa,
                                PIR.LOCACAO_NUMERO NumeroAlternativo";

            // The replacement cost column is always present so the result shape stays the same. It
            // is null unless the user has permission function 988; with permission, CUSTO_REPOS is
            // called, schema-qualified on SQL Server, null turns into 0, and the value is cast to
            // numeric(11,2).
            string permissaoFuncao = " ,null CustoReposicao";
            if (new FuncoesGerais().PermissaoFuncao(filtro.Usuario, 988))
            {
                if (DbContext.IsSqlServer())
                {
                    permissaoFuncao = " ,cast (coalesce(dbo.CUSTO_REPOS(PIE.EMPRESA, PIR.REVENDA, PIE.ITEM_ESTOQUE), 0) as numeric (11,2)) CustoReposicao ";
                }
                else
                {
                    permissaoFuncao = " ,cast (coalesce(CUSTO_REPOS(PIE.EMPRESA, PIR.REVENDA, PIE.ITEM_ESTOQUE),  0) as numeric (11,2)) CustoReposicao ";
                }
            }

            query += permissaoFuncao;

            // The inner joins drop items whose group, brand or category row is missing. The branch
            // test sits in the ON clause so items with no row for that branch still appear, with
            // null branch columns.
            string from = $@" FROM PEC_ITEM_ESTOQUE PIE
                            INNER JOIN PEC_GRUPO PG ON (PIE.GRUPO = PG.GRUPO AND PIE.MARCA = PG.MARCA )
                            INNER JOIN GER_MARCA GM ON (PIE.MARCA = GM.MARCA)
                            INNER JOIN PEC_CATEGORIA PC ON (PIE.CATEGORIA = PC.CATEGORIA AND PIE.EMPRESA = PC.EMPRESA)
                             left join PEC_ITEM_REVENDA PIR ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE and PIR.REVENDA = {filtro.Revenda} )";

            string where = $@" WHERE PIE.EMPRESA = {filtro.Empresa} ";

            string order = " ORDER BY PIE.ITEM_ESTOQUE";

            if (filtro.FiltrarCest)
                where += " AND PIE.CEST IS NULL";

            // A missing branch row makes PIR.ITEM_ESTOQUE null, which COALESCE turns into 0, so
            // only items that have a row for the branch remain.
            if (filtro.ApenasItensMovimentados)
                where += " AND coalesce(PIR.ITEM_ESTOQUE,0) > 0";

            if (filtro.FiltrarNcm)
                where += " AND PIE.POSICAO_FISCAL IS NULL";

            // A manufacturer-code prefix takes precedence over every other search. Otherwise only
            // the first filter that is present is applied, in this order: item number,
            // description, group key, NCM range, usage. Quotes are doubled so that, for example,
            // "AB'C" becomes the literal 'AB''C%', which matches codes starting with AB'C.
            if (!string.IsNullOrEmpty(filtro.CodigoFabricante))
            {
                where += $" AND PIE.ITEM_ESTOQUE_PUB LIKE '{filtro.CodigoFabricante.Replace("'", "''")}%'";
                // Text searches add a secondary sort after the item number.
                order += ", PIE.ITEM_ESTOQUE_PUB ";
            }
            else
            {
                if (filtro.CodigoItem != null)
                    where += $" AND PIE.ITEM_ESTOQUE = {filtro.CodigoItem}";
                else if (!string.IsNullOrEmpty(filtro.DescricaoItem))
                {
                    where += $" AND PIE.DES_ITEM_ESTOQUE LIKE '{filtro.DescricaoItem.Replace("'", "''")}%'";
                    order += ", PIE.DES_ITEM_ESTOQUE";
                }
                else if (!string.IsNullOrEmpty(filtro.Grupo))
                    where += $" AND {SQLChaveCompostaCNPUtils(filtro.Grupo, "PIE.MARCA;PIE.GRUPO", ".", ",", "S;N")}";
                else if (filtro.IntervaloNcm != null && filtro.IntervaloNcm.Min >= 0 && filtro.IntervaloNcm.Max >= 0)
                {
                    where += $" AND PIE.POSICAO_FISCAL BETWEEN {filtro.IntervaloNcm.Min} AND {filtro.IntervaloNcm.Max}";
                }
                else if (!string.IsNullOrEmpty(filtro.Utilizacao))
                {
                    where += $" AND PIE.UTILIZACAO_ITEM LIKE '{filtro.Utilizacao.Replace("'", "''")}%'";
                }
            }

            // 'T' leaves items of both kinds in the result; any other value must equal
            // ITEM_CORINGA exactly.
            if (filtro.FiltrarItemCoringa != 'T')
            {
                where += $" AND PIE.ITEM_CORINGA = '{filtro.FiltrarItemCoringa}'";
            }

            // The parts are joined as select list, FROM and joins, WHERE, ORDER BY, so the
            // permission-dependent column must already be appended to the select list.
            query = $" {query} {from} {where} {order}";

            return query;
        }
        #endregion
    }
}

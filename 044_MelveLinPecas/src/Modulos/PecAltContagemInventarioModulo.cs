/*
 * Backs an inventory count correction screen: it lists inventory items matching a search filter,
 * loads one item with a status text and per-count edit flags, and writes an edited count back.
 * Both read methods build their query through SqlAltContagemInventario, which appends a filter and
 * an optional ordering to a fixed Empresa and Revenda condition. AlterarContagemInventario starts
 * by calling ObterAltContagemInventario, so a missing item fails before any write, and the flags
 * from ObterpermissaoEdicao decide which count may change. Function 901 is checked for finalized
 * items and is also returned in the screen configuration.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecAltContagemInventarioModulo : BaseModulo
    {
        #region Metodos Privados

        /// <summary>
        /// Recupera SQL Que faz a consulta na tela de alteração de contagem de inventário
        /// </summary>
        /// <param name="sqlConsulta"> parte do SQL que será montado pela atributo que foi preenchido </param>
        /// <param name="sqlOrdenacao"> parte do SQL que será montado pelo tipo de ordenação  </param>
        private string SqlAltContagemInventario(string sqlConsulta, string sqlOrdenacao = "")
        {
            // The :Empresa and :Revenda placeholders must always be bound by the caller.
            // sqlConsulta and sqlOrdenacao are pasted straight after the Revenda condition with no
            // separator, so each must begin with a space and carry its own AND or ORDER BY.
            return $@"   SELECT
	                        PII.EMPRESA Empresa,
	                        PII.REVENDA Revenda,
	                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
	                        PIE.ITEM_ESTOQUE ItemEstoque,
	                        PII.QTDE_AJUSTE QtdeAjuste,
	                        PII.SEQ_CONTAGEM SeqContagem,
                            PII.SITUACAO Situacao,
	                        PII.CONTAGEM_1 Contagem1,
	                        PII.CONTAGEM_2 Contagem2,
	                        PII.CONTAGEM_3 Contagem3,
	                        PII.CONTAGEM_4 Contagem4,
	                        PII.CONTAGEM_BOUTIQUE_1 ContagemBoutique1,
	                        PII.CONTAGEM_BOUTIQUE_2 ContagemBoutique2,
	                        PII.CONTAGEM_BOUTIQUE_3 ContagemBoutique3,
	                        PII.CONTAGEM_BOUTIQUE_4 ContagemBoutique4
                        FROM
	                        PEC_ITEM_INVENTARIO PII
                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON
	                        PIE.EMPRESA = PII.EMPRESA
	                        AND PIE.ITEM_ESTOQUE = PII.ITEM_ESTOQUE
                        WHERE
	                        PII.EMPRESA = :Empresa
	                        AND PII.REVENDA = :Revenda{sqlConsulta}{sqlOrdenacao}";
        }

        /// <summary>
        /// Builds the edit flags for one item from the user's function 901, the item situation and
        /// its current count sequence; at most one flag ends up set.
        /// </summary>
        private PecAltContagemInventarioPermissaoEdicao ObterpermissaoEdicao(int usuario, int seqContagem, string situacao)
        {
            var funcoesGerais = new FuncoesGerais();

            // The result matters only when the situation is F.
            var usuPossuiPermissao = funcoesGerais.PermissaoFuncao(usuario, 901);

            var situacaoItens = new string[] { "F", "A", "D", "I" };

            var permis = new PecAltContagemInventarioPermissaoEdicao();

            if (!situacaoItens.Contains(situacao)) situacao = "I";

            // A finalized item without the permission gets the object back with no flag set, so no
            // count can be edited.
            if (situacao == "F" && !usuPossuiPermissao)
                return permis;
            // Only the flag for the current sequence is set, e.g. seqContagem 3 sets only
            // ContagemEstoqueBoutique3; a value outside 1..4 leaves every flag unset.
            switch (seqContagem)
            {
                case 1:
                    permis.ContagemEstoqueBoutique1 = true;
                    break;
                case 2:
                    permis.ContagemEstoqueBoutique2 = true;
                    break;
                case 3:
                    permis.ContagemEstoqueBoutique3 = true;
                    break;
                case 4:
                    permis.ContagemEstoqueBoutique4 = true;
                    break;
            }
            return permis;
        }
        #endregion

        public List<PecAltContagemInventarioModel> ObterListAltContagemInventario(PecParametrosAltContagemInventarioModel parametros)
        {

            string sql;

            var sqlWhere = "";
            var sqlOrdenacao = "";

            // At least one of the three filters must be filled, otherwise the request is rejected
            // before any query runs.
            if (!parametros.ItemEstoque.HasValue && string.IsNullOrEmpty(parametros.ItemEstoquePub) && string.IsNullOrEmpty(parametros.DesItemEstoque))
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            // Only one filter is applied, in the order ItemEstoquePub, then DesItemEstoque, then
            // ItemEstoque. For example, giving both a code and a description searches by code
            // only, and a search by ItemEstoque alone gets no ORDER BY.
            if (!string.IsNullOrEmpty(parametros.ItemEstoquePub))
            {
                // This is a prefix match. The parameter is upper-cased in SQL and followed by %,
                // so "ab" matches codes starting with "AB"; the column itself is not upper-cased.
                sqlWhere += " AND PIE.ITEM_ESTOQUE_PUB LIKE CONCAT(UPPER(:ItemEstoquePub), '%')";
                sqlOrdenacao = " ORDER BY PIE.ITEM_ESTOQUE_PUB";
            }
            else if (!string.IsNullOrEmpty(parametros.DesItemEstoque))
            {
                sqlWhere += " AND PIE.DES_ITEM_ESTOQUE LIKE CONCAT(UPPER(:DesItemEstoque), '%') ";
                sqlOrdenacao = " ORDER BY PIE.DES_ITEM_ESTOQUE";
            }
            else if (parametros.ItemEstoque.HasValue)
                sqlWhere += " AND PII.ITEM_ESTOQUE = :ItemEstoque";

            sql = SqlAltContagemInventario(sqlWhere, sqlOrdenacao);

            // parametros is the bind source for every placeholder, including :Empresa and
            // :Revenda.
            var listItensInvetarioModel = DbContext.ObterLista<PecAltContagemInventarioModel>(sql, parametros);

            // An empty result is raised as an error rather than returned as an empty list.
            if (!listItensInvetarioModel.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            return listItensInvetarioModel;
        }

        /// <summary>
        /// Reads a single item by ItemEstoque, then fills DesSituacao and PermissaoEdicao, which
        /// are not columns of the query.
        /// </summary>
        public PecAltContagemInventarioItemModel ObterAltContagemInventario(int empresa, int revenda, int usuario, int itemEstoque)
        {
            var sqlWhere = " AND PII.ITEM_ESTOQUE = :ItemEstoque";

            var sql = SqlAltContagemInventario(sqlWhere, "");

            var itemInvetarioModel = DbContext.Obter<PecAltContagemInventarioItemModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });

            if(itemInvetarioModel == null)
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");

            // A, and any value other than D, F or I, falls to the default text, which is the same
            // text as I.
            switch (itemInvetarioModel.Situacao)
            {
                case "D":
                    itemInvetarioModel.DesSituacao = "Item com Divergencia";
                    break;
                case "F":
                    itemInvetarioModel.DesSituacao = "Item Batido";
                    break;
                case "I":
                    itemInvetarioModel.DesSituacao = "Item sendo Inventariado";
                    break;
                default:
                    itemInvetarioModel.DesSituacao = "Item sendo Inventariado";
                    break;
            }
            // The flags are derived from the raw Situacao and SeqContagem of the row just read.
            itemInvetarioModel.PermissaoEdicao = ObterpermissaoEdicao(usuario, itemInvetarioModel.SeqContagem, itemInvetarioModel.Situacao);

            return itemInvetarioModel;

        }

        /// <summary>
        /// Applies the count for the item's current sequence, recomputes divergence, saves the item
        /// and writes a change log holding the before and after states.
        /// </summary>
        public void AlterarContagemInventario(int empresa, int revenda, int usuario, int itemEstoque, PecPutAltContagemInventarioModel contagemInventario)
        {
            // Reuses the read method so a missing item throws before anything is written, and so
            // the situation, sequence and edit flags come from one query.
            var contagemInvetarioOriginal = ObterAltContagemInventario(empresa, revenda, usuario, itemEstoque);

            var itemInventarioModulo = new PecItemInventarioModulo();

            var ControlaEstoqueBoutique = new PecParametroModulo().ControlaEstoqueBoutique(empresa, revenda);

            // Loaded twice: this instance is left untouched and passed to the log as the before
            // value, while the next one is edited and saved.
            var ItemInventarioModelOriginal = itemInventarioModulo.ObterItemInventario(empresa,revenda,itemEstoque);

            var ItemInventarioModel = itemInventarioModulo.ObterItemInventario(empresa, revenda, itemEstoque);

            // Only the count that belongs to the current sequence is copied from the request, and
            // the other counts in contagemInventario are ignored. When the flag is false or the
            // sequence is outside 1..4, nothing changes here, yet the record is still saved and
            // logged below.
            switch (contagemInvetarioOriginal.SeqContagem)
            {
                case 1:
                    if (contagemInvetarioOriginal.PermissaoEdicao.ContagemEstoqueBoutique1)
                    {
                        ItemInventarioModel.Contagem1 = contagemInventario.Contagem1;
                        // The boutique count is copied only when boutique stock control is on for
                        // this Empresa and Revenda; otherwise the stored value stays.
                        if(ControlaEstoqueBoutique)
                            ItemInventarioModel.ContagemBoutique1 = contagemInventario.ContagemBoutique1;

                        // For a finalized item, divergence and adjustment are set directly against
                        // the stored quantity. For example, Contagem1 10 with Quantidade 7 gives
                        // Divergencia1 and QtdeAjuste of 3, and a count below the quantity gives a
                        // negative value.
                        if (contagemInvetarioOriginal.Situacao == "F")
                        {
                            ItemInventarioModel.Divergencia1 = contagemInventario.Contagem1 - ItemInventarioModel.Quantidade;
                            ItemInventarioModel.QtdeAjuste = contagemInventario.Contagem1 - ItemInventarioModel.Quantidade;
                        }
                    }
                    break;
                case 2:
                    if (contagemInvetarioOriginal.PermissaoEdicao.ContagemEstoqueBoutique2)
                    {    
                        ItemInventarioModel.Contagem2 = contagemInventario.Contagem2;
                        if (ControlaEstoqueBoutique)
                            ItemInventarioModel.ContagemBoutique2 = contagemInventario.ContagemBoutique2;
                        if (contagemInvetarioOriginal.Situacao == "F")
                        {
                            ItemInventarioModel.Divergencia2 = contagemInventario.Contagem2 - ItemInventarioModel.Quantidade;
                            ItemInventarioModel.QtdeAjuste = contagemInventario.Contagem2 - ItemInventarioModel.Quantidade;
                        }
                    }
                    break;
                case 3:
                    if (contagemInvetarioOriginal.PermissaoEdicao.ContagemEstoqueBoutique3)
                    {
                        ItemInventarioModel.Contagem3 = contagemInventario.Contagem3;
                        if (ControlaEstoqueBoutique)
                            ItemInventarioModel.ContagemBoutique3 = contagemInventario.ContagemBoutique3;
                        if (contagemInvetarioOriginal.Situacao == "F")
                        {
                            ItemInventarioModel.Divergencia3 = contagemInventario.Contagem3 - ItemInventarioModel.Quantidade;
                            ItemInventarioModel.QtdeAjuste = contagemInventario.Contagem3 - ItemInventarioModel.Quantidade;
                        }
                    }
                    break;
                case 4:
                    if (contagemInvetarioOriginal.PermissaoEdicao.ContagemEstoqueBoutique4)
                    {
                        ItemInventarioModel.Contagem4 = contagemInventario.Contagem4;
                        if (ControlaEstoqueBoutique)
                            ItemInventarioModel.ContagemBoutique4 = contagemInventario.ContagemBoutique4;
                        if (contagemInvetarioOriginal.Situacao == "F")
                        {
                            ItemInventarioModel.Divergencia4 = contagemInventario.Contagem4 - ItemInventarioModel.Quantidade;
                            ItemInventarioModel.QtdeAjuste = contagemInventario.Contagem4 - ItemInventarioModel.Quantidade;
                        }
                    }
                    break;
                default:
                    break;
            }

            // For items that are not finalized, divergence is recalculated by the item inventory
            // module. It uses the sequence stored on the loaded record rather than the one from
            // the read query.
            if(contagemInvetarioOriginal.Situacao != "F")
                ItemInventarioModel = itemInventarioModulo.CalculaDivergenciaContagem(ItemInventarioModel, ItemInventarioModel.SeqContagem);

            // The save happens whether or not any field was changed by the switch above.
            itemInventarioModulo.AlteraItemInventario(ItemInventarioModel);

            var funcoesGerais = new FuncoesGerais();

            // The record key joins Empresa, Revenda and ItemEstoque with hyphens, e.g. 1-2-345,
            // and the log receives the untouched and the edited instances.
            funcoesGerais.GravaLogAlteracao(ItemInventarioModel.Empresa,
                                            ItemInventarioModel.Revenda,
                                            "A",
                                            "PEC_ITEM_INVENTARIO",
                                            $"{ItemInventarioModel.Empresa}-{ItemInventarioModel.Revenda}-{ItemInventarioModel.ItemEstoque}",
                                            ItemInventarioModelOriginal,
                                            ItemInventarioModel);

        }

        /// <summary>
        /// Returns the boutique stock flag and the user's functions, limited to function 901, for
        /// the same Empresa and Revenda used by the other methods.
        /// </summary>
        public PecConfiguracaosAltContagemInventarioModel ObterConfiguracao(int empresa, int revenda, int usuario)
        {

            return new PecConfiguracaosAltContagemInventarioModel
            {
                ControlaEstoqueBoutique = new PecParametroModulo().ControlaEstoqueBoutique(empresa, revenda),
                FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 901 })
            };
        }
    }
}

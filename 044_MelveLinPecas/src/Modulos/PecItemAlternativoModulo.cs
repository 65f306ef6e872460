/*
 * Maintains the PEC_ITEM_ALTERNATIVO links between a stock item and a referenced item, with one
 * row per direction. PostItemAlternativo and PostRelacaoInversa each insert one direction only
 * when it is not already stored, so calling both gives a two-way link, and DeleteItemAlternativo
 * removes both directions at once. GetItensAlternativos resolves the referenced public codes to
 * stock items with a price. The older methods go through the shared Conexao instance with values
 * written into the SQL text. ObterRegistro and InserirRegistro use the module's DbContext with
 * bound parameters and an optional transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Classe da regra de negócio do módulo de ItemAlternativo
    /// </summary>
    public class PecItemAlternativoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor do módulo
        /// </summary>
        public PecItemAlternativoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <inheritdoc cref="PecItemAlternativoModulo.SubstituirItemCitroenTordavik(int, int)"/>
        public void SubstituirItemCitroenTordavik(int Empresa, int ItemEstoque)
        {
            // Marks the item as substituted with S, then sets its blocking type to M on the
            // revenda records, as two separate updates made in this order.
            PecItemEstoqueModulo.AtualizaItemSubstituidoCitroenTordavik(Empresa, ItemEstoque, "S");
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            pecItemRevendaModulo.AtualizaTipoBloqueio(Empresa, ItemEstoque, "M");
        }

        /// <inheritdoc cref="PecItemAlternativoModulo.PostItemAlternativo(int, int, int)"/>
        public void PostItemAlternativo(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            // Looks up the exact triple first, so repeated calls leave a single row; the insert
            // runs only when the lookup returns nothing and stamps the current local time.
            var selectComplement = $@" where EMPRESA = {Empresa}
                   and ITEM_ESTOQUE = {ItemEstoque}
                    and ITEM_ESTOQUE_REFERENCIADO = {ItemEstoqueReferenciado}";

            var selectRegistro = GetSelectString() + selectComplement;
            var pecItemAlternativo = Conexao.GetInstance().ObterLista<PecItemAlternativoModel>(selectRegistro);
            if (pecItemAlternativo.Count == 0)
            {
                var insert = "insert into PEC_ITEM_ALTERNATIVO ( EMPRESA, ITEM_ESTOQUE, ITEM_ESTOQUE_REFERENCIADO, DTA_ALTERACAO ) values (:Empresa, :ItemEstoque, :ItemEstoqueReferenciado, :DtaAlteracao)";
                Conexao.GetInstance().ManipulasiData(insert, new { Empresa, ItemEstoque, ItemEstoqueReferenciado, DtaAlteracao = DateTime.Now });
            }
        }

        /// <inheritdoc cref="PecItemAlternativoModulo.PostRelacaoInversa(int, int, int)"/>
        public void PostRelacaoInversa(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            // Checks for the swapped pair: for Empresa 1, ItemEstoque 10 and
            // ItemEstoqueReferenciado 20 it searches for ITEM_ESTOQUE 20 with
            // ITEM_ESTOQUE_REFERENCIADO 10. The clause has no leading space and relies on the
            // trailing space of GetSelectString.
            var selectComplement = $@"where EMPRESA = {Empresa}
                   and ITEM_ESTOQUE = {ItemEstoqueReferenciado}
                    and ITEM_ESTOQUE_REFERENCIADO = {ItemEstoque}";

            var selectRegistro = GetSelectString() + selectComplement;
            var pecItemAlternativo = Conexao.GetInstance().ObterLista<PecItemAlternativoModel>(selectRegistro);
            if (pecItemAlternativo.Count == 0)
            {
                // The placeholder order in VALUES swaps the two items, so the example above stores
                // the row (1, 20, 10).
                var insert = "insert into PEC_ITEM_ALTERNATIVO ( EMPRESA, ITEM_ESTOQUE, ITEM_ESTOQUE_REFERENCIADO, DTA_ALTERACAO ) values (:Empresa, :ItemEstoqueReferenciado, :ItemEstoque, :DtaAlteracao)";
                Conexao.GetInstance().ManipulasiData(insert, new { Empresa, ItemEstoque, ItemEstoqueReferenciado, DtaAlteracao = DateTime.Now });
            }
        }

        /// <inheritdoc cref="PecItemAlternativoModulo.DeleteItemAlternativo(int, int, int)"/>
        public void DeleteItemAlternativo(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            // Removes both directions of the link with two statements. A statement whose direction
            // is absent affects no rows, so a one-way link is deleted as well.
            var deleteRegistro = $@" Delete from PEC_ITEM_ALTERNATIVO where EMPRESA = {Empresa}
                   and ITEM_ESTOQUE = {ItemEstoqueReferenciado}
                    and ITEM_ESTOQUE_REFERENCIADO = {ItemEstoque}";

            Conexao.GetInstance().ManipulasiData(deleteRegistro);

            var deleteRegistroInverso = $@" Delete from PEC_ITEM_ALTERNATIVO 
                    where EMPRESA = {Empresa}
                            and ITEM_ESTOQUE = {ItemEstoque}
                            and ITEM_ESTOQUE_REFERENCIADO = {ItemEstoqueReferenciado}";
            Conexao.GetInstance().ManipulasiData(deleteRegistroInverso);
        }

        /// <inheritdoc cref="PecItemAlternativoModulo.GetSelectString()"/>
        private static string GetSelectString() =>
$@"select
                    EMPRESA as Empresa,
                    ITEM_ESTOQUE as ItemEstoque,
                    ITEM_ESTOQUE_REFERENCIADO as ItemEstoqueReferenciado,
                    COD_REFERENCIA_RENNOTIA as CodReferenciaRennotia,
                    ITEM_SIMILAR as ItemSimilar,
                    DTA_ALTERACAO as DtaAlteracao
                 from PEC_ITEM_ALTERNATIVO ";

        /// <inheritdoc cref="PecItemAlternativoModulo.GetItensAlternativos(int, int)"/>
        public List<PecItemEstoqueRelacaoRequest> GetItensAlternativos(int Empresa, int ItemEstoque)
        {
            // Starts from the links of the given item and matches each referenced code to
            // PEC_ITEM_RELACAO through ITEM_PUBLICO. It then takes the stock item that relation
            // points to, so one link can yield several rows. The price comes from the table that
            // PEC_PARAMETRO of revenda 1 names as the current public price, falling back to the
            // item's own PRECO_PUBLICO_ATUAL when that table has no price for it.
            var SqlItemEstoqueRelacao = $@"select 
                                    TBR.EMPRESA as Empresa, 
                                    TBR.ITEM_PUBLICO as ItemPublico,  
                                    IA.ITEM_ESTOQUE as ItemEstoque, 
                                    IA.ITEM_ESTOQUE_REFERENCIADO as ItemEstoqueReferenciado, 
                                    IE.ITEM_ESTOQUE as ItemEstoqueAlternativo, 
                                    IE.ITEM_EDICAO as ItemEdicao,
                                    IE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                                    IE.DES_ITEM_ESTOQUE as DesItemEstoque, 
                                    coalesce((select PRECO from PEC_TABELA_PRECO_ITEM ZZY inner join PEC_PARAMETRO PPZ on (PPZ.EMPRESA = ZZY.EMPRESA and PPZ.REVENDA = 1 and PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA) where ZZY.EMPRESA = IE.EMPRESA and ZZY.ITEM_ESTOQUE = IE.ITEM_ESTOQUE),IE.PRECO_PUBLICO_ATUAL) as PrecoPublicoAtual,
                                    IE.MARCA as Marca,
                                    IE.UTILIZACAO_ITEM as UtilizacaoItem
                                from PEC_ITEM_RELACAO TBR, PEC_ITEM_ALTERNATIVO IA, PEC_ITEM_ESTOQUE IE 
                                where IA.EMPRESA = {Empresa} and IA.ITEM_ESTOQUE = {ItemEstoque}
                                        and IA.EMPRESA = TBR.EMPRESA 
                                        and IA.ITEM_ESTOQUE_REFERENCIADO = TBR.ITEM_PUBLICO 
                                        and IA.EMPRESA = IE.EMPRESA 
                                        and TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE";
            return Conexao.GetInstance().ObterLista<PecItemEstoqueRelacaoRequest>(SqlItemEstoqueRelacao);
        }

        /// <inheritdoc />
        public bool VerificaBanco(int Empresa, int ItemEstoque, int ItemEstoqueReferenciado)
        {
            var selectRegistro = GetSelectString() +
                    $@" where EMPRESA = {Empresa}
                            and ITEM_ESTOQUE = {ItemEstoque}
                            and ITEM_ESTOQUE_REFERENCIADO = {ItemEstoqueReferenciado}";

            // Returns true when a row with this exact triple exists; this check uses the shared
            // connection, not DbContext.
            return Conexao.GetInstance().Obter<PecItemAlternativoModel>(selectRegistro) != null;
        }

        /// <inheritdoc />
        public PecItemAlternativoModel ObterRegistro(int empresa, int? itemEstoque = null, int? itemEstoqueReferenciado = null, IDbTransaction transaction = null)
        {
            // Only the filters that are given get appended, so a null item or referenced item
            // leaves that column unrestricted; the parameter object always carries all three
            // names.
            System.Text.StringBuilder SqlItensCalculoBuilder = new System.Text.StringBuilder(GetSelectString());
            SqlItensCalculoBuilder.Append(" WHERE EMPRESA = :empresa");

            if (itemEstoque.HasValue)
            {
                SqlItensCalculoBuilder.Append(" AND ITEM_ESTOQUE = :itemEstoque");
            }
            if (itemEstoqueReferenciado.HasValue)
            {
                SqlItensCalculoBuilder.Append(" AND ITEM_ESTOQUE_REFERENCIADO = :itemEstoqueReferenciado");
            }

            return DbContext.Obter<PecItemAlternativoModel>(SqlItensCalculoBuilder.ToString(), new { empresa, itemEstoque, itemEstoqueReferenciado }, transaction);
        }

        /// <inheritdoc />
        public void InserirRegistro(PecItemAlternativoModel model, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO PEC_ITEM_ALTERNATIVO 
                                           (EMPRESA, ITEM_ESTOQUE, ITEM_ESTOQUE_REFERENCIADO, COD_REFERENCIA_RENNOTIA, ITEM_SIMILAR, DTA_ALTERACAO) 
                                    VALUES (:Empresa, :ItemEstoque, :ItemEstoqueReferenciado, :CodReferenciaRennotia, :ItemSimilar, :DtaAlteracao)";
            // Model property names bind to the placeholders, so DtaAlteracao comes from the caller
            // instead of being set to the current time as in the Post methods.
            DbContext.Execute(sql, model, transaction);
        }
    }

}

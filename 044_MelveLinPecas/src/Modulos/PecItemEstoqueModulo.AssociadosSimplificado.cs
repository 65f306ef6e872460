/*
 * Reads and writes columns of PEC_ITEM_ESTOQUE for one company and item pair, keeps the
 * PEC_ITEM_ASSOCIADO links between items, and registers and reads items through the simplified
 * cadastro model. Every query goes through DbContext with colon-prefixed bind parameters whose
 * names must match the properties of the object passed in. Some methods take an optional
 * IDbTransaction from the caller, RemoveItemAssociado opens its own, and
 * IncluiRegistroItemSimplificado opens one only when the caller passes none. The two cadastro
 * reads build their SQL from a FiltroItemModel, map each PecItemEstoque row into the nested model,
 * and throw 412 when nothing matches.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.DTO;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using Dapper;

#endregion

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Overwrites the four RENNOTIA fields with whatever the model holds, so null properties clear
        /// the stored values. A zero company or item is rejected with 412. An item that does not
        /// exist updates no rows and does not fail.
        /// </summary>
        public void AlterarRennotiaItemEstoque(int empresa, int itemEstoque, PecItemRennotiaModel model, IDbTransaction transaction = null)
        {
            if (empresa == 0)
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);

            if (itemEstoque == 0)
                throw new BeltaroException(ITEM_NAO_INFORMADO, null, 412);

            // Company and item are written into the SQL text as integer literals, while the four
            // RENNOTIA values are bound by name, so the model must expose Codificacao,
            // CodigoReferencia, CodigoMkt and PecaSprinter.
            var sql = $@"update
                                PEC_ITEM_ESTOQUE
                             set
                                SIST_CODIFICACAO_MB = :Codificacao,
                                COD_REFERENCIA_RENNOTIA = :CodigoReferencia,
                                COD_MKT = :CodigoMkt,
                                PECA_SPRINTER = :PecaSprinter
                            where
                                ITEM_ESTOQUE = {itemEstoque} and
                                EMPRESA = {empresa}";

            // The caller's transaction is passed through, so the update commits or rolls back
            // together with the caller's other work.
            DbContext.Execute(sql, model,transaction);
        }

        /// <summary>
        /// Reads the same two columns that AlteraFordItemEstoque writes, aliased to the
        /// PecItemFordModel property names, so a model read here can be changed and passed back
        /// unchanged in shape. Unlike the update, this read does no zero check on company or item.
        /// </summary>
        public PecItemFordModel ObtemFordItemEstoque(int empresa, int itemEstoque)
        {
            var sql = $@"select
                                FORNECEDOR as FornecedorItemDsh,
                                DEPOSITO_PREF_ATEND_FORD as DepositoPreferencialAtendimento
                            from
                                PEC_ITEM_ESTOQUE
                            where
                                ITEM_ESTOQUE = :ItemEstoque and
                                EMPRESA = :Empresa";

            return DbContext.Obter<PecItemFordModel>(sql, new { ItemEstoque = itemEstoque, Empresa = empresa });
        }

        /// <summary>
        /// Applies the same 412 checks as the RENNOTIA update and overwrites both Ford columns with
        /// the model values, nulls included.
        /// </summary>
        public void AlteraFordItemEstoque(int empresa, int itemEstoque, PecItemFordModel model, IDbTransaction transaction = null)
        {
            if (empresa == 0)
                throw new BeltaroException(EMPRESA_NAO_INFORMADA, null, 412);

            if (itemEstoque == 0)
                throw new BeltaroException(ITEM_NAO_INFORMADO, null, 412);

            // FornecedorItemDsh and DepositoPreferencialAtendimento are bound from the model by
            // name; item and company go into the text as integer literals.
            var sql = $@"update
                                PEC_ITEM_ESTOQUE
                            set
                                FORNECEDOR = :FornecedorItemDsh,
                                DEPOSITO_PREF_ATEND_FORD = :DepositoPreferencialAtendimento
                            where
                                ITEM_ESTOQUE = {itemEstoque} and
                                EMPRESA = {empresa}";
            DbContext.Execute(sql, model, transaction);
        }

        public List<PecAssociadoModel> ObtemAssociadosItemEstoque(int empresa, int itemEstoque)
        {
            // The associated value stored in PEC_ITEM_ASSOCIADO is matched against
            // PEC_ITEM_RELACAO.ITEM_PUBLICO, and that relation row's ITEM_ESTOQUE leads to the
            // item whose code, description and price are returned. For example, the link (1, 10,
            // 500) and a relation row with ITEM_PUBLICO 500 and ITEM_ESTOQUE 77 return item 77's
            // data. A link with no relation row drops out of the result, and several relation rows
            // yield several entries.
            var sql = @"SELECT
	                            IE.ITEM_ESTOQUE ItemEstoque,
	                            IE.ITEM_ESTOQUE_PUB CodigoFornecedor,
	                            IE.DES_ITEM_ESTOQUE Descricao,
	                            IE.PRECO_PUBLICO_ATUAL Preco
                            FROM
	                            PEC_ITEM_RELACAO TBR,
	                            PEC_ITEM_ASSOCIADO IA,
	                            PEC_ITEM_ESTOQUE IE
                            WHERE
	                            IA.EMPRESA = :Empresa
	                            AND IA.ITEM_ESTOQUE = :ItemEstoque
	                            AND IA.EMPRESA = TBR.EMPRESA
	                            AND IA.ITEM_ESTOQUE_ASSOCIADO = TBR.ITEM_PUBLICO
	                            AND IA.EMPRESA = IE.EMPRESA
	                            AND TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE";

            return DbContext.ObterLista<PecAssociadoModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Accepts the caller's transaction so it can read an item inserted earlier in the same
        /// uncommitted transaction.
        /// </summary>
        public string ObtemItemEstoquePub(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            var sql = @"select IE.ITEM_ESTOQUE_PUB
                               from PEC_ITEM_ESTOQUE IE
                              where IE.EMPRESA = :Empresa
                                and IE.ITEM_ESTOQUE = :ItemEstoque";

            // ExecuteScalar returns only the first column of the first row, here the public item
            // code as a string.
            return DbContext.ExecuteScalar<string>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// Adds the link from the current item to the associated one and, when asked, the reverse
        /// link. The method has no transaction, so each insert stands on its own. If the direct
        /// link already exists, nothing is done at all, even when the reverse link is missing.
        /// </summary>
        public void AdicionaItemAssociado(int empresa, int itemEstoqueAtual, int itemEstoqueAssociado, bool incluiRelacaoInversa)
        {
            string sql = @"select *
                            from
                                PEC_ITEM_ASSOCIADO
                            where
                                EMPRESA = :Empresa and
                                ITEM_ESTOQUE = :ItemEstoqueAtual and
                                ITEM_ESTOQUE_ASSOCIADO = :ItemEstoqueAssociado";

            var parametros = new
            {
                Empresa = empresa,
                ItemEstoqueAtual = itemEstoqueAtual,
                ItemEstoqueAssociado = itemEstoqueAssociado
            };

            // A null result from ToDictionary is taken to mean that no row exists for this exact
            // company, item and associated triple.
            if (DbContext.ToDictionary(sql, parametros) == null)
            {
                // The insert has no column list, so the three values land in the table's column
                // order: company, item, associated item.
                sql = @"insert into PEC_ITEM_ASSOCIADO values (:Empresa, :ItemEstoqueAtual, :ItemEstoqueAssociado)";
                DbContext.Execute(sql, parametros);

                // The reverse link is only considered after a new direct link was inserted. For
                // example, adding (1, 10, 20) with incluiRelacaoInversa true inserts (1, 10, 20)
                // and then (1, 20, 10), unless (1, 20, 10) already exists.
                if (incluiRelacaoInversa)
                {
                    // The same parameter object is reused here; the roles are swapped by
                    // exchanging the bind names in the SQL.
                    sql = @"select *
                                    from
                                        PEC_ITEM_ASSOCIADO
                                    where
                                        EMPRESA = :Empresa and
                                        ITEM_ESTOQUE = :ItemEstoqueAssociado and
                                        ITEM_ESTOQUE_ASSOCIADO = :ItemEstoqueAtual";

                    if (DbContext.ToDictionary(sql, parametros) == null)
                    {
                        sql = @"insert into PEC_ITEM_ASSOCIADO values (:Empresa, :ItemEstoqueAssociado, :ItemEstoqueAtual)";
                        DbContext.Execute(sql, parametros);
                    }
                }
            }
        }

        /// <summary>
        /// Always deletes both directions of a link in one transaction. For example, removing (1,
        /// 10, 20) deletes (1, 10, 20) and (1, 20, 10). A missing row simply deletes nothing and
        /// does not raise an error.
        /// </summary>
        public void RemoveItemAssociado(int empresa, int itemEstoqueAtual, int itemEstoqueAssociado)
        {
            var parametros = new
            {
                Empresa = empresa,
                ItemEstoqueAtual = itemEstoqueAtual,
                ItemEstoqueAssociado = itemEstoqueAssociado
            };

            // Rollback and commit further down are called on DbContext without passing transacao
            // back.
            var transacao = DbContext.BeginTrasaction();
            try
            {
                var sql = @"delete from
                                PEC_ITEM_ASSOCIADO
                            where
                                EMPRESA = :Empresa and
                                ITEM_ESTOQUE = :ItemEstoqueAtual and
                                ITEM_ESTOQUE_ASSOCIADO = :ItemEstoqueAssociado";

                DbContext.Execute(sql, parametros, transacao);


                // The reverse delete runs in the same transaction, so a failure here also undoes
                // the first delete.
                sql = @"delete from
                                PEC_ITEM_ASSOCIADO
                            where
                                EMPRESA = :Empresa and
                                ITEM_ESTOQUE = :ItemEstoqueAssociado and
                                ITEM_ESTOQUE_ASSOCIADO = :ItemEstoqueAtual";

                DbContext.Execute(sql, parametros, transacao);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                // A BeltaroException is rethrown as it is; any other exception is wrapped with a
                // summarised message.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString());
            }
            // The commit sits after the try block, so it runs only when both deletes succeeded. An
            // exception from the commit itself leaves the method without the rollback or the
            // wrapping.
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Returns ITEM_RECON as a nullable char. The lower-case names of the anonymous object
        /// match the bind names in the SQL.
        /// </summary>
        public char? ObterItemRecon(int empresa, int itemEstoque)
        {
            var sql = "SELECT ITEM_RECON from PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa and ITEM_ESTOQUE = :itemEstoque";

            return DbContext.ObterScalar<char?>(sql, new { empresa = empresa, itemEstoque = itemEstoque });
        }

        /// <summary>
        /// Rejects a duplicate public code, fills a PecItemEstoque from Dados, validates it in
        /// insert mode, then inserts it, logs it and raises user alerts. It returns the ItemEstoque
        /// held by the validated object. The duplicate check and the validation run before any
        /// local transaction starts and use only the transaction the caller passed.
        /// </summary>
        public int IncluiRegistroItemSimplificado(PecCadastroItemSimplificadoModel Dados, IDbTransaction transaction = null)
        {
            // The duplicate check is keyed by company and public item code, so the same code can
            // be registered under another company.
            if (PecItemJaCadastrado(Dados.Identificador.IdentificadorBase.Empresa, Dados.ItemEstoquePub, transaction))
                throw new BeltaroException("Item já cadastrado", string.Empty, new StackTrace(true), 412);

            var pecItemEstoqueBase = new PecItemEstoque
            {
                PendenteAprovacao = Dados.PendenteAprovacao
            };

            // PendenteAprovacao is set before the fill so it reaches the insert even though
            // InfoRegistroItemSimplificado builds the rest of the record from Dados.
            pecItemEstoqueBase = pecItemEstoqueFuncoes.InfoRegistroItemSimplificado(pecItemEstoqueBase, Dados);

            // The object returned by validation with mode "I" is the one inserted, logged and used
            // for the returned key, not pecItemEstoqueBase.
            var pecItemEstoque = ValidaRegistroPecItemEstoque(pecItemEstoqueBase, Dados.Identificador.IdentificadorBase, "I", null, transaction);

            // Each :Name is bound from the PecItemEstoque property with that name. Adding a column
            // means adding it to both lists in the same position and having a matching property.
            var sqlInserir = @"insert into PEC_ITEM_ESTOQUE
	                        (EMPRESA,
	                        ITEM_ESTOQUE,
	                        MARCA,
                            GRUPO,
	                        GRUPO_DESCONTO,
	                        ITEM_ESTOQUE_PUB,
	                        CODIGO_INVERTIDO,
	                        DES_ITEM_ESTOQUE,
	                        PRECO_PUBLICO_ATUAL,
	                        PRECO_GARANTIA,
	                        ALIQUOTA_IPI,
	                        QTD_EMBALAGEM,
	                        PESO_ITEM,
	                        PRECO_CUSTO,
	                        CODIGO_TRIBUTACAO_E,
	                        CODIGO_TRIBUTACAO_S,
	                        UNIDADE_MEDIDA,
	                        CATEGORIA,
	                        DTA_PRECO_ATUAL,
	                        PRECO_A_VISTA,
	                        POSICAO_FISCAL,
	                        BASE_PIS,
	                        BASE_COFINS,
	                        DTA_DO_CADASTRO,
	                        IPI_VENDA,
	                        SITUACAO,
	                        ITEM_EDICAO,
	                        ACRESCIMO_DESCONTO,
	                        PCT_PIS_IMPORTA,
	                        PCT_COFINS_IMPORTA,
	                        ARREDONDA_TRUNCA,
	                        MANUFATURA_PROPRIA_TERCEIROS,
	                        ORIGEM_PECA,
	                        IMPOSTO_IMPORTACAO,
	                        ALIQ_MAJORACAO_COFINS,
	                        CEST,
                            CODIGO_EXTARIFARIO,
	                        UNIDADE_MEDIDA_CONVERSAO,
                            COD_EAN_GTIN,
                            COD_EAN_TRIB_GTIN,
	                        BASE_DA_TROCA,
	                        COD_SEGMENTO_NCM,
                            UTILIZACAO_ITEM,
                            ITEM_CORINGA,
                            PENDENTE_APROVACAO)
                        values
	                        (:Empresa,
	                        :ItemEstoque,
	                        :Marca,
                            :Grupo,
	                        :GrupoDesconto,
	                        :ItemEstoquePub,
	                        :CodigoInvertido,
	                        :DesItemEstoque,
	                        :PrecoPublicoAtual,
	                        :PrecoGarantia,
	                        :AliquotaIpi,
	                        :QtdEmbalagem,
	                        :PesoItem,
	                        :PrecoCusto,
	                        :CodigoTributacaoE,
	                        :CodigoTributacaoS,
	                        :UnidadeMedida,
	                        :Categoria,
	                        :DtaPrecoAtual,
	                        :PrecoAVista,
	                        :PosicaoFiscal,
	                        :BasePis,
	                        :BaseCofins,
	                        :DtaDoCadastro,
	                        :IpiVenda,
	                        :Situacao,
	                        :ItemEdicao,
	                        :AcrescimoDesconto,
	                        :PctPisImporta,
	                        :PctCofinsImporta,
	                        :ArredondaTrunca,
	                        :ManufaturaPropriaTerceiros,
	                        :OrigemPeca,
	                        :ImpostoImportacao,
	                        :AliqMajoracaoCofins,
	                        :Cest,
                            :CodigoExtarifario,
	                        :UnidadeMedidaConversao,
                            :CodEanGtin,
                            :CodEanTribGtin,
	                        :BaseDaTroca,
	                        :CodSegmentoNcm,
                            :UtilizacaoItem,
                            :ItemCoringa,
                            :PendenteAprovacao)";


            // TransacaoIndependente is true when the caller supplied a transaction. In that case
            // this method neither commits nor rolls back, and the caller decides the outcome of
            // the insert, the log and the alerts.
            bool TransacaoIndependente = transaction is not null;

            if (!TransacaoIndependente)
                transaction = DbContext.BeginTrasaction();

            int ItemEstoque;
            try
            {
                DbContext.Execute(sqlInserir, pecItemEstoque, transaction);

                // The log entry is written in the same transaction, so a rollback discards it
                // together with the row. Its key is "Empresa-ItemEstoque", for example "1-4520",
                // and the same object is passed as both the old and the new value.
                funcoesGerais.GravaLogAlteracao(pecItemEstoque.Empresa, 1, "I", PEC_ITEM_ESTOQUE, $"{pecItemEstoque.Empresa}-{pecItemEstoque.ItemEstoque}", pecItemEstoque, pecItemEstoque, transaction);

                var pendenteAprovacao = pecItemEstoque.PendenteAprovacao ?? (int?)null;

                // Alerts go out only when the pending-approval flag equals 'S'; a null flag skips
                // them.
                if (pendenteAprovacao == 'S')
                {
                    // The alert takes its revenda from the incoming Dados, because the
                    // PecItemEstoque record built here is not used for it, and it runs inside the
                    // same transaction as the insert.
                    gerAlertaProdutoModulo.GravaAlertaUsuarios(pecItemEstoque.Empresa, Dados.Identificador.IdentificadorBase.Revenda, pecItemEstoque.ItemEstoque, transaction);
                }

                // Commits only a transaction that this method began itself.
                if (!TransacaoIndependente)
                    DbContext.CommitTransaction();

                ItemEstoque = pecItemEstoque.ItemEstoque;
            }
            catch (Exception Ex)
            {
                // Only a transaction that this method began is rolled back; a caller's transaction
                // is left for the caller to end.
                if (!TransacaoIndependente)
                    DbContext.RollbackTransaction();

                // Every failure, including a BeltaroException, is wrapped in a new exception whose
                // message names the public item code.
                throw new BeltaroException(Ex, "Falha ao cadastrar o item: " + pecItemEstoque.ItemEstoquePub, Ex.Message);
            }

            // ItemEstoque is assigned only on the success path, so it is always set by the time it
            // is returned.
            return ItemEstoque;
        }

        /// <summary>
        /// Builds the SQL from the filter, reads a single item and throws 412 when none is found.
        /// The company, item and public code appear both inside Identificador and at the top level,
        /// and AliquotaIpi appears both inside Impostos and at the top level. Revenda is left unset
        /// here, unlike in the list version.
        /// </summary>
        public PecCadastroItemSimplificadoModel ObterPecCadastroItemSimplificado(FiltroItemModel Filtro)
        {
            var sql = ObterQueryItemEstoque(Filtro);
            var PecItemEstoque = DbContext.Obter<PecItemEstoque>(sql, true);

            if (PecItemEstoque is null)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, 412);

            // Each description field is formed as code + "." + name. For example, Grupo 12 with
            // DesGrupo "FILTROS" gives "12.FILTROS", and a null name gives "12." because
            // concatenating null adds nothing.
            var r = new PecCadastroItemSimplificadoModel
            {
                Identificador = new PecCadastroItemSimplificadoBaseModel()
                {
                    IdentificadorBase = new DTO.Models.Geral.IdentificadorBaseAtendimentoModel()
                    {
                        Empresa = PecItemEstoque.Empresa
                    },
                    ItemEstoque = PecItemEstoque.ItemEstoque,
                    ItemEstoquePub = PecItemEstoque.ItemEstoquePub
                },
                ItemEstoquePub = PecItemEstoque.ItemEstoquePub,
                ItemEstoque = PecItemEstoque.ItemEstoque,
                Marca = PecItemEstoque.Marca,
                Grupo = PecItemEstoque.Grupo,
                GrupoDesconto = PecItemEstoque.GrupoDesconto,
                Descricao = PecItemEstoque.DesItemEstoque,
                PrecoPublicoAtual = PecItemEstoque.PrecoPublicoAtual,
                Garantia = PecItemEstoque.PrecoGarantia,
                InformacoesNcm = new PecInformacoesNcmModel
                {
                    Impostos = new PecPecaImpostoModel
                    {
                        AliquotaIpi = PecItemEstoque.AliquotaIpi,
                        BasePis = PecItemEstoque.BasePis,
                        BaseCofins = PecItemEstoque.BaseCofins,
                        AliqPisImp = PecItemEstoque.PctPisImporta,
                        AliqCofinsImp = PecItemEstoque.PctCofinsImporta,
                        ImpostoImportacao = PecItemEstoque.ImpostoImportacao,
                        AliqMajoracaoCofins = PecItemEstoque.AliqMajoracaoCofins,
                        Cest = PecItemEstoque.Cest,
                        CodigoExtarifario = PecItemEstoque.CodigoExtarifario
                    },
                    Ncm = PecItemEstoque.PosicaoFiscal,
                    OrigemPeca = PecItemEstoque.OrigemPeca,
                    CodigoEanGtin = PecItemEstoque.CodEanGtin,
                    CodigoEanTribGtin = PecItemEstoque.CodEanTribGtin,
                    CodSegmentoNcm = PecItemEstoque.CodSegmentoNcm
                },
                QtdEmbalagem = PecItemEstoque.QtdEmbalagem,
                PesoItem = PecItemEstoque.PesoItem,
                CodigoTributacaoEntrada = PecItemEstoque.CodigoTributacaoE,
                CodigoTributacaoSaida = PecItemEstoque.CodigoTributacaoS,
                UnidadeMedida = PecItemEstoque.UnidadeMedida,
                Categoria = PecItemEstoque.Categoria,
                PrecoAVista = PecItemEstoque.PrecoAVista,
                DataCadastro = PecItemEstoque.DtaDoCadastro,
                CodigoEditado = PecItemEstoque.ItemEdicao,
                UnidadeMedidaConversao = PecItemEstoque.UnidadeMedidaConversao,
                UtilizacaoItem = PecItemEstoque.UtilizacaoItem,

                //Obs: esse tratamento da descrição não é necessario, tratamos apenas pois achei mais legivel a montagem dessa forma
                DesGrupo = PecItemEstoque.Grupo.ToString() + "." + PecItemEstoque.DesGrupo,
                DesMarca = PecItemEstoque.Marca + "." + PecItemEstoque.DesMarca,
                DesCategoria = PecItemEstoque.Categoria.ToString() + "." + PecItemEstoque.DesCategoria,
                AliquotaIpi = PecItemEstoque.AliquotaIpi
            };
            return r;
        }

        /// <summary>
        /// Same query and mapping as the single read, but a null or empty result throws 412 instead
        /// of returning an empty list. Each entry also takes Revenda from the filter and adds the
        /// profit margin, replacement cost, factory reference, wildcard flag, minimum balance, and
        /// the primary and alternative location fields.
        /// </summary>
        public List<PecCadastroItemSimplificadoModel> ObterListaPecCadastroItemSimplificado(FiltroItemModel Filtro)
        {
            var sql = ObterQueryItemEstoque(Filtro);
            var listaPecItemEstoque = DbContext.ObterLista<PecItemEstoque>(sql, true);

            if (listaPecItemEstoque is null || listaPecItemEstoque.Count == 0)
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, 412);

            var lista = new List<PecCadastroItemSimplificadoModel>();
            // One model is added per row, in the order the query returned the rows.
            foreach (var PecItemEstoque in listaPecItemEstoque)
            {
                lista.Add(new PecCadastroItemSimplificadoModel
                {
                    Identificador = new PecCadastroItemSimplificadoBaseModel()
                    {
                        IdentificadorBase = new DTO.Models.Geral.IdentificadorBaseAtendimentoModel()
                        {
                            Empresa = PecItemEstoque.Empresa,
                            Revenda = Filtro.Revenda
                        },
                        ItemEstoque = PecItemEstoque.ItemEstoque,
                        ItemEstoquePub = PecItemEstoque.ItemEstoquePub
                    },
                    ItemEstoquePub = PecItemEstoque.ItemEstoquePub,
                    ItemEstoque = PecItemEstoque.ItemEstoque,
                    Marca = PecItemEstoque.Marca,
                    Grupo = PecItemEstoque.Grupo,
                    GrupoDesconto = PecItemEstoque.GrupoDesconto,
                    Descricao = PecItemEstoque.DesItemEstoque,
                    PrecoPublicoAtual = PecItemEstoque.PrecoPublicoAtual,
                    Garantia = PecItemEstoque.PrecoGarantia,
                    PctMargemLucroItem = PecItemEstoque.PctMargemLucroItem,
                    InformacoesNcm = new PecInformacoesNcmModel
                    {
                        Impostos = new PecPecaImpostoModel
                        {
                            AliquotaIpi = PecItemEstoque.AliquotaIpi,
                            BasePis = PecItemEstoque.BasePis,
                            BaseCofins = PecItemEstoque.BaseCofins,
                            AliqPisImp = PecItemEstoque.PctPisImporta,
                            AliqCofinsImp = PecItemEstoque.PctCofinsImporta,
                            ImpostoImportacao = PecItemEstoque.ImpostoImportacao,
                            AliqMajoracaoCofins = PecItemEstoque.AliqMajoracaoCofins,
                            Cest = PecItemEstoque.Cest,
                            CodigoExtarifario = PecItemEstoque.CodigoExtarifario
                        },
                        Ncm = PecItemEstoque.PosicaoFiscal,
                        OrigemPeca = PecItemEstoque.OrigemPeca,
                        CodigoEanGtin = PecItemEstoque.CodEanGtin,
                        CodigoEanTribGtin = PecItemEstoque.CodEanTribGtin,
                        CodSegmentoNcm = PecItemEstoque.CodSegmentoNcm
                    },
                    QtdEmbalagem = PecItemEstoque.QtdEmbalagem,
                    PesoItem = PecItemEstoque.PesoItem,
                    CodigoTributacaoEntrada = PecItemEstoque.CodigoTributacaoE,
                    CodigoTributacaoSaida = PecItemEstoque.CodigoTributacaoS,
                    UnidadeMedida = PecItemEstoque.UnidadeMedida,
                    Categoria = PecItemEstoque.Categoria,
                    PrecoAVista = PecItemEstoque.PrecoAVista,
                    DataCadastro = PecItemEstoque.DtaDoCadastro,
                    CodigoEditado = PecItemEstoque.ItemEdicao,
                    UnidadeMedidaConversao = PecItemEstoque.UnidadeMedidaConversao,
                    UtilizacaoItem = PecItemEstoque.UtilizacaoItem,

                    //Obs: esse tratamento da descrição não é necessario, tratamos apenas pois achei mais legivel a montagem dessa forma
                    DesGrupo = PecItemEstoque.Grupo.ToString() + "." + PecItemEstoque.DesGrupo,
                    DesMarca = PecItemEstoque.Marca + "." + PecItemEstoque.DesMarca,
                    DesCategoria = PecItemEstoque.Categoria.ToString() + "." + PecItemEstoque.DesCategoria,
                    CustoReposicao = PecItemEstoque.CustoReposicao,
                    CodigoReferenciaFabrica = PecItemEstoque.CodigoReferenciaFabrica,
                    AliquotaIpi = PecItemEstoque.AliquotaIpi,
                    ItemCoringa = PecItemEstoque.ItemCoringa,
                    SaldoMinimo = PecItemEstoque.SaldoMinimo,
                    Zona = PecItemEstoque.Zona,
                    Rua = PecItemEstoque.Rua,
                    Estante = PecItemEstoque.Estante,
                    Prateleira = PecItemEstoque.Prateleira,
                    Numero = PecItemEstoque.Numero,
                    ZonaAlternativa = PecItemEstoque.ZonaAlternativa,
                    RuaAlternativa = PecItemEstoque.RuaAlternativa,
                    EstanteAlternativa = PecItemEstoque.EstanteAlternativa,
                    PrateleiraAlternativa = PecItemEstoque.PrateleiraAlternativa,
                    NumeroAlternativo = PecItemEstoque.NumeroAlternativo
                });
            }
            // The returned list always holds at least one entry, because an empty result threw 412
            // earlier.
            return lista;
        }
    }
}

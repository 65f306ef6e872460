/*
 * Reads and writes the rows that tie services to a kit in PEC_KIT_SERVICO, and derives kit totals
 * from them. Each method builds SQL and runs it through the inherited DbContext. Several methods
 * accept an optional transaction: when one is passed, the caller owns the commit and rollback, and
 * when none is passed, the method opens and ends its own. Inserts and deletes also write a
 * change-log entry through FuncoesGerais, keyed as kit-company-service. AtualizaTotalServicos
 * joins the service total computed here with the parts total from PecPecasKitModulo.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data module for kit services. It inherits its DbContext from BaseModulo and exposes its
    /// public operations through IPecKitServicoModulo.
    /// </summary>
    public class PecKitServicoModulo : BaseModulo, IPecKitServicoModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context. What DbContext then refers to is
        /// decided by BaseModulo.
        /// </summary>
        public PecKitServicoModulo() : this(null) { }
        public PecKitServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<PecServicosKitRequest> GetServicosKit(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            // Despite its name, commit is true when the caller passed a transaction. In that case
            // this method neither commits nor rolls back and leaves both to the caller.
            var commit = transaction != null;
            // Zero means the argument was not given. The 412 is passed to BeltaroException with
            // the message.
            if (Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!", 412);

            if (Kit == 0)
                throw new BeltaroException("Nenhum kit informado!", 412);

            // Starts a transaction owned by this call, used only for the read below.
            if (!commit)
                transaction = DbContext.BeginTrasaction();

            try
            {
                // Uses inner joins through OFI_SERVICO to OFI_MAODEOBRA, so a kit service with no
                // matching service or labor row is left out of the result. Rows are ordered by the
                // labor short description.
                var sql = @"select 
                                KS.EMPRESA as Empresa, 
                                KS.KIT as Kit, 
                                KS.SERVICO as Servico, 
                                KS.UNIDADE_TEMPO as UnidadeTempo, 
                                KS.VAL_UNITARIO as ValUnitario, 
                                SE.MAODEOBRA as Maodeobra, 
                                SE.MODELO_SERVICO as ModeloServico, 
                                KS.PER_DESCONTO as PerDesconto,
                                MO.DES_RESUMIDA as DesResumida
                         from PEC_KIT_SERVICO KS, 
                              OFI_SERVICO SE, 
                              OFI_MAODEOBRA MO 
                        where KS.EMPRESA = :Empresa and KS.KIT = :Kit and SE.EMPRESA = KS.EMPRESA 
                        and SE.SERVICO = KS.SERVICO and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA 
                        order by MO.DES_RESUMIDA";


                // The anonymous object supplies the :Empresa and :Kit bind values by property
                // name.
                var lstResult = DbContext.ObterLista<PecServicosKitRequest>(sql, new { Empresa, Kit }, transaction);
                if (!commit)
                    DbContext.CommitTransaction();

                return lstResult;
            }
            catch (Exception e)
            {
                // The rollback happens only for a self-owned transaction. A caller's transaction
                // is left for the caller to roll back.
                if (!commit)
                    DbContext.RollbackTransaction(transaction);

                // Wraps any failure, including SQL errors, with the kit number in the message and
                // the inner message kept.
                throw new BeltaroException(e, $"Falha ao pesquisar Kit serviço: {Kit}", e.Message);
            }
        }

        /// <summary>
        /// Inserts each model that is not yet in the kit, all in one transaction. A failure on any
        /// item rolls back every insert made earlier in the same call. Because the existence check
        /// runs inside the same transaction, a duplicate within the list finds the row its twin
        /// just inserted and is skipped.
        /// </summary>
        public void IncluiListaKitServico(List<PecKitServicoModel> model)
        {
            DbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                foreach (var item in model)
                {
                    // Looks up the row by company, kit and service only. The time, price and
                    // discount of an existing row are neither compared nor updated.
                    var retorno = ObterServicoKit(new PecServicosKitRequest()
                    {
                        Empresa = item.Empresa,
                        Kit = item.Kit,
                        Servico = item.Servico,

                    }, transaction);

                    // A null result is treated as "not present". Only then is the row inserted, so
                    // repeated calls with the same list add nothing new.
                    if (retorno == null)
                        PostKitServico(item, transaction);
                }
            }
            catch (Exception e)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e, "Falha ao gravar registro", e.Message);
            }
            // The commit sits after the try/catch, so it runs only when every item was checked or
            // inserted without an exception.
            DbContext.FazCommit(transaction);
        }

        /// <summary>
        /// Inserts one kit-service row after rejecting a zero company, kit or service. With no
        /// transaction passed, the insert runs outside any transaction.
        /// </summary>
        public void PostKitServico(PecKitServicoModel model, IDbTransaction transaction = null)
        {
            #region Validações

            if (model.Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!", 412);

            if (model.Kit == 0)
                throw new BeltaroException("Nenhum kit informado!", 412);

            if (model.Servico == 0)
                throw new BeltaroException("Nenhum Servico informado!", 412);

            #endregion Validações

            string sql = @"INSERT INTO PEC_KIT_SERVICO
                                (EMPRESA,
                                 KIT,
                                 SERVICO,
                                 UNIDADE_TEMPO,
                                 VAL_UNITARIO,
                                 PER_DESCONTO)
                             VALUES
                                 (:Empresa,
                                  :Kit,
                                  :Servico, 
                                  :UnidadeTempo,
                                  :ValUnitario,
                                  :PerDesconto)";


            DbContext.Execute(sql, model, transaction);

            // Writes an insert ("I") change-log entry keyed as kit-company-service. For example,
            // kit 7, company 1 and service 30 give "7-1-30". The same model is passed as both the
            // before and the after image.
            new FuncoesGerais().GravaLogAlteracao(model.Empresa, 1, "I", "PEC_KIT_SERVICO", $"{model.Kit}-{model.Empresa}-{model.Servico}", model, model);

        }

        /// <summary>
        /// Deletes one kit-service row and returns whether any row was removed. Nothing here opens
        /// a transaction, so the before-image read and the delete run as separate statements.
        /// </summary>
        public bool DeletePecKitServico(int Empresa, int Kit, int Servico)
        {
            #region Validações

            if (Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!", 412);

            if (Kit == 0)
                throw new BeltaroException("Nenhum kit informado!", 412);

            if (Servico == 0)
                throw new BeltaroException("Nenhum Servico informado!", 412);

            // The current row is read before deleting, so the log can record what was removed.
            // This sits inside the validation region, but it is a plain read.
            var logAntes = ObterServicoKit(new PecServicosKitRequest()
            {
                Empresa = Empresa,
                Kit = Kit,
                Servico = Servico

            });


            #endregion Validações

            var sql = @"delete from PEC_KIT_SERVICO 
                                where
                                 EMPRESA = :Empresa and
                                 KIT = :Kit and
                                 SERVICO = :Servico";

            var retorno = DbContext.Execute(sql, new
            {
                Kit,
                Empresa,
                Servico
            });

            // The exclusion ("E") log entry is written only when the delete affected rows. Its
            // after-image is an empty PecServicoKitModel.
            if (retorno > 0)
                new FuncoesGerais().GravaLogAlteracao(Empresa, 1, "E", "PEC_KIT_SERVICO", $"{Kit}-{Empresa}-{Servico}",logAntes, new PecServicoKitModel());

            return retorno > 0;

        }

        /// <summary>
        /// Fetches one kit-service row by company, kit and service, binding those properties from
        /// the request. Callers treat a null result as "no such row".
        /// </summary>
        private PecServicoKitModel ObterServicoKit(PecServicosKitRequest model, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
                                EMPRESA,
                                 KIT,
                                 SERVICO,
                                 UNIDADE_TEMPO,
                                 VAL_UNITARIO,
                                 PER_DESCONTO
                            FROM PEC_KIT_SERVICO
                            WHERE EMPRESA = :Empresa and KIT = :Kit and SERVICO = :Servico";

            return DbContext.Obter<PecServicoKitModel>(sql, model, transaction);
        }

        /// <summary>
        /// Inserts every request under the single kit number ProximoNumero, ignoring each item's
        /// own Kit. Returns true only when the list is non-empty and all inserts run. A null or
        /// empty list returns false and no insert is made.
        /// </summary>
        public bool InsertKitServicoList(List<PecServicosKitRequest> ListModel, int ProximoNumero, IDbTransaction transaction = null)
        {
            bool valorRetorno = false;
            var commit = transaction != null;
            if (!commit)
                transaction = DbContext.BeginTrasaction();
            try
            {
                if (ListModel != null && ListModel.Count > 0)
                {
                    foreach (var item in ListModel)
                    {
                        // The KIT value is written into the SQL text from ProximoNumero rather
                        // than bound. Note that the column list puts SERVICO before KIT, and the
                        // values follow that same order.
                        var sql = $@"insert into PEC_KIT_SERVICO (EMPRESA, 
                                                  SERVICO, 
                                                  KIT, 
                                                  UNIDADE_TEMPO, 
                                                  VAL_UNITARIO, 
                                                  PER_DESCONTO) 
                              values ( 
                              :Empresa,
                              :Servico,                     
                              {ProximoNumero},
                              :UnidadeTempo,
                              :ValUnitario,
                              :PerDesconto)";

                        DbContext.Execute(sql, item, transaction);
                    }
                    // Commits only a self-owned transaction, after the last item. A caller's
                    // transaction stays open for the caller.
                    if (!commit)
                        DbContext.CommitTransaction(transaction);

                    valorRetorno = true;
                }
            }
            catch (Exception e)
            {
                if (!commit)
                    DbContext.RollbackTransaction(transaction);

                throw new BeltaroException(e, "Falha ao gravar registro na tabela PEC_KIT_SERVICO", e.Message);
            }

            return valorRetorno;
        }

        /// <summary>
        /// Lists the parts and services requested for one company, dealer and contact, in a single
        /// result.
        /// </summary>
        public List<PecasServicosAgendamentoResponse> ObterPecasServicosAgendamento(int empresa, int revenda, long contato)
        {
            // The two SELECTs return matching columns: service rows fill ItemEstoque with 0 and
            // DataSolicitacao with null. ValorTotal is quantity times unit value minus the
            // discount, with a null discount counted as 0. For example, 2 × 30 − 5 = 55. Because
            // this is UNION, identical rows are merged, and "order by 2, 1" sorts by request
            // number, then by type.
            var sql = @"select 'PEÇAS' as Tipo,
                                    OPS.NRO_SOLICITACAO as NumeroSolicitacao,
                                    OPS.KIT as Kit,
                                	PEC.ITEM_ESTOQUE_PUB as Codigo,
                                	PEC.DES_ITEM_ESTOQUE as Descricao,
                                	OPS.QUANTIDADE as Quantidade,
                                	OPS.SITUACAO as Situacao,
                                	OPS.NRO_LANCAMENTO as NumeroLancamento,
                                	PEC.ITEM_ESTOQUE as ItemEstoque,
                                	SOL.TIPO_SERVICO_OS as TipoServicoOS,
                                	SOL.GAR_RECALL_LANRERIA as GarantiaRecallLANRERIA,
                                	((OPS.QUANTIDADE * OPS.VAL_UNITARIO) - coalesce(OPS.VAL_DESCONTO, 0)) as ValorTotal,
                                	OPS.DTA_SOLICITACAO as DataSolicitacao
                               from OFI_PECA_SOLICITADA OPS,
                                	PEC_ITEM_ESTOQUE PEC,
                                	OFI_SOLICITACAO SOL
                              where OPS.EMPRESA = PEC.EMPRESA
                                and OPS.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE
                                and SOL.EMPRESA = OPS.EMPRESA
                                and SOL.REVENDA = OPS.REVENDA
                                and SOL.CONTATO = OPS.CONTATO
                                and SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                and OPS.EMPRESA = :empresa
                                and OPS.REVENDA = :revenda
                                and OPS.CONTATO = :contato
                              union
                             select 'SERVIÇO' as Tipo,
                                    OSS.NRO_SOLICITACAO as NumeroSolicitacao,
                                	OSS.KIT as Kit,
                                	OFM.MAODEOBRA as Codigo,
                                	OSS.DESCRICAO as Descricao,
                                	OSS.QUANTIDADE as Quantidade,
                                	OSS.SITUACAO as Situacao,
                                	OSS.NRO_LANCAMENTO as NumeroLancamento,
                                	0 as ItemEstoque,
                                	SOL.TIPO_SERVICO_OS as TipoServicoOS,
                                	SOL.GAR_RECALL_LANRERIA as GarantiaRecallLANRERIA,
                                	((OSS.QUANTIDADE * OSS.VAL_UNITARIO) - coalesce(OSS.VAL_DESCONTO, 0)) ValorTotal,
                                	null as DataSolicitacao
                               from OFI_SERVICO_SOLICITADO OSS,
                                	OFI_SERVICO OFS,
                                	OFI_MAODEOBRA OFM,
                                	OFI_SOLICITACAO SOL
                              where OSS.EMPRESA = OFS.EMPRESA
                                	and OSS.SERVICO = OFS.SERVICO
                                	and OFS.EMPRESA = OFM.EMPRESA
                                	and OFS.MAODEOBRA = OFM.MAODEOBRA
                                	and SOL.EMPRESA = OSS.EMPRESA
                                	and SOL.REVENDA = OSS.REVENDA
                                	and SOL.CONTATO = OSS.CONTATO
                                	and SOL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO
                                	and OSS.EMPRESA = :empresa
                                	and OSS.REVENDA = :revenda
                                	and OSS.CONTATO = :contato
                               order by 2, 1 ";
            // The lower-case property names match the lower-case :empresa, :revenda and :contato
            // binds.
            return DbContext.ObterLista<PecasServicosAgendamentoResponse>(sql, new {
                empresa, revenda, contato
            });
        }

        /// <summary>
        /// Returns the kit's service total and the combined parts-plus-services total, after
        /// rejecting a zero company, dealer or kit.
        /// </summary>
        public AtualizaTotalServicosResponseModel AtualizaTotalServicos(AtualizaTotalServicosRequestModel filtro)
        {
            decimal valor = 0;

            #region Validações

            if (filtro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!", 412);

            if (filtro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!", 412);

            if (filtro.Kit == 0)
                throw new BeltaroException("Nenhum kit informado!", 412);

            #endregion Validações

            // CalculaPreco selects which pricing rule GetTotalSerivicos applies.
            valor = GetTotalSerivicos( filtro.Empresa, filtro.Revenda, filtro.Kit, filtro.CalculaPreco);

            var modelPecasKit = new PecPecasKitModulo();
            // The parts total comes from a new PecPecasKitModulo built with its parameterless
            // constructor, not from this module's context. Dealer is not passed to it.
            decimal total = modelPecasKit.GetTotalPecas(filtro.Empresa, filtro.Kit, filtro.CalculaPreco);



            // For example, services 100 and parts 250 give TotalServicos 100 and
            // TotalPecasServicos 350.
            AtualizaTotalServicosResponseModel retorno = new AtualizaTotalServicosResponseModel()
            {
                TotalServicos = valor,
                TotalPecasServicos = total + valor,
            };

            return retorno;
        }

        /// <summary>
        /// Totals the kit's services. 'S' or 'A' uses the time and unit price stored on the kit
        /// rows. Any other value reprices each service from its registered unit value, falling back
        /// to the dealer's default price policy.
        /// </summary>
        public decimal GetTotalSerivicos(int empresa, int revenda, int kit, char calculoPreco)
        {
            decimal valor = 0;
            //Somar servicos 
            if (calculoPreco == 'S' || calculoPreco == 'A')
            {
                // In this branch every row counts as time × stored unit price. For example, 2 × 50
                // plus 1.5 × 40 gives 160. The dealer is not used here.
                var sql = @"SELECT SUM(unidade_tempo * val_unitario) VALOR_SERVICOS
                                    FROM pec_kit_servico
                                    WHERE empresa = :Empresa
	                                    AND kit = :Kit";

                valor = DbContext.ExecuteScalar<decimal>(sql, new { Empresa = empresa, Kit = kit });
            }
            else
            {
                // The list of the kit's services drives one pricing query per service below.
                var sqlServicos = @"SELECT SERVICO Servico
                                            FROM PEC_KIT_SERVICO PKS
                                            WHERE PKS.EMPRESA = :Empresa
	                                            AND PKS.KIT = :Kit";

                var resultServicos = DbContext.ObterLista<PecServicoKitModel>(sqlServicos, new { Empresa = empresa, Kit = kit });

                foreach (var itens in resultServicos)
                {
                    // Prices the service as kit time × OFI_SERVICO.VAL_SERVICO_UNITARIO, with
                    // coalesce turning a null product into 0.
                    var sqlTempo = @"SELECT coalesce((PKS.UNIDADE_TEMPO * OS.VAL_SERVICO_UNITARIO), 0) VALOR_SERVICOS
                                            FROM PEC_KIT_SERVICO PKS
	                                            ,OFI_SERVICO OS
                                            WHERE OS.EMPRESA = PKS.EMPRESA
	                                            AND PKS.SERVICO = OS.SERVICO
	                                            AND PKS.EMPRESA = :Empresa
	                                            AND PKS.KIT = :Kit
	                                            AND OS.SERVICO = :Servico";

                    var retonoTempo = DbContext.ExecuteScalar<decimal>(sqlTempo, new { Empresa = empresa, Kit = kit, Servico = itens.Servico });

                    // Only a positive result is used. A zero or null-driven 0 means the service
                    // has no usable unit value, so the policy price is tried instead.
                    if (retonoTempo > 0)
                    {
                        valor += retonoTempo;
                    }
                    else
                    {
                        // Looks up the public price of the dealer's default price policy, taken
                        // from OFI_PARAMETRO.POLITICA_PADRAO, and multiplies it by the kit time.
                        // For example, 2 × 80 = 160.
                        var sqlMaodeobra = @"SELECT coalesce((PKS.UNIDADE_TEMPO * PP.PRC_PUBLICO), 0) VALOR_SERVICOS
                                        FROM PEC_KIT_SERVICO PKS
	                                        ,OFI_PARAMETRO PAR
	                                        ,OFI_POLITICA_PRECO PP
                                        WHERE PKS.EMPRESA = PAR.EMPRESA
	                                        AND PP.EMPRESA = PAR.EMPRESA
	                                        AND PP.REVENDA = PAR.REVENDA
	                                        AND PP.POLITICA_PRECO = PAR.POLITICA_PADRAO
	                                        AND PKS.KIT = :Kit
	                                        AND PAR.EMPRESA = :Empresa
	                                        AND PAR.REVENDA = :Revenda
	                                        AND PKS.SERVICO = :Servico";

                        var retonoMaoDeobra = DbContext.ExecuteScalar<decimal>(sqlMaodeobra, new { Empresa = empresa, Revenda = revenda, Kit = kit, Servico = itens.Servico });
                        // A service priced at 0 by both queries adds nothing to the total.
                        if (retonoMaoDeobra > 0)
                        {
                            valor += retonoMaoDeobra;
                        }
                    }
                }
            }

            return valor;
        }

        /// <summary>
        /// Returns true when the kit-service row exists. The existence test is that the scalar
        /// comes back as a non-empty string.
        /// </summary>
        public bool ExisteKitServico(int empresa, int kit, int servico)
        {
            var sql = @"Select SERVICO from PEC_KIT_SERVICO
                    where KIT     = :kit
                      and SERVICO = :servico
                      and EMPRESA = :empresa ";

            var retorno = DbContext.ExecuteScalar<string>(sql, new { empresa, kit, servico });

            return !string.IsNullOrEmpty(retorno);

        }

        /// <summary>
        /// Updates only the time and unit price of one kit-service row, leaving PER_DESCONTO as
        /// stored. There is no validation or transaction here, and a missing row simply updates
        /// nothing.
        /// </summary>
        public void AtualizaServicoKit(AtualizaServicoKitRequest request) {

            var sql = @"update PEC_KIT_SERVICO set
                         UNIDADE_TEMPO = :UnidadeTempo,
                         VAL_UNITARIO = :ValUnitario
                        where
                         EMPRESA = :Empresa and
                         KIT = :Kit and
                         SERVICO = :Servico ";

            DbContext.Execute(sql, request);
        }

        /// <summary>
        /// Obter a descrição detalhada dos serviços para exibição na tela de "Aceita / Recuero" do diagnóstico.
        /// </summary>
        public List<ObterListaKitServicoDiagnosticoResponseModel> ObterListaKitServicoDiagnostico(ObterListaKitServicoDiagnosticoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Left joins keep kit rows even when the service, labor or service model is missing,
            // with those columns null. ORDER BY 10 sorts by the tenth selected column,
            // Autorizacao.
            var sql = @"SELECT KS.EMPRESA Empresa
                                ,KS.KIT Kit
                                ,S.SERVICO Servico
                                ,S.ANO_MODELO AnoModelo
                                ,S.MAODEOBRA MaoDeObra
                                ,S.MODELO_SERVICO ModeloServico
                                ,S.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
                                ,KS.UNIDADE_TEMPO UnidadeTempo
                                ,MO.DES_RESUMIDA DesResumida
                                ,MO.AUTORIZACAO Autorizacao
                                ,MS.DES_MODELO_SERVICO DesModeloServico
                                ,KS.PER_DESCONTO as PerDesconto
                                ,KS.VAL_UNITARIO as ValUnitario
                            FROM PEC_KIT_SERVICO KS
                                LEFT OUTER JOIN OFI_SERVICO S ON S.EMPRESA = KS.EMPRESA AND S.SERVICO = KS.SERVICO
                                LEFT OUTER JOIN OFI_MAODEOBRA MO ON MO.EMPRESA = S.EMPRESA AND MO.MAODEOBRA = S.MAODEOBRA
                                LEFT OUTER JOIN OFI_MODELO_SERVICO MS ON MS.EMPRESA = S.EMPRESA AND MS.MODELO_SERVICO = S.MODELO_SERVICO 
                            WHERE KS.EMPRESA = :Empresa
                                AND KS.KIT = :Kit
                            ORDER BY 10";

            // Binds :Empresa and :Kit from the filter's properties.
            return DbContext.ObterLista<ObterListaKitServicoDiagnosticoResponseModel>(sql, pFiltro, transaction);
        }


        /// <summary>
        /// Metodo responsavel por atualizar os serviços do kit conforme Kit de serviço
        /// </summary>
        public void AtualizaKitServico(int empresa, int servico, double unidadeTempo, IDbTransaction transaction = null)
        {
            // Sets the time of the given service in every kit of the company whose
            // PEC_KIT.CALCULA_PRECO is 'N'. Kits with any other CALCULA_PRECO keep their stored
            // time.
            string sql = $@"    UPDATE PEC_KIT_SERVICO SET 
                                UNIDADE_TEMPO = :unidadeTempo
                            WHERE KIT IN (SELECT PK.KIT
                                         FROM PEC_KIT PK
                                         WHERE PK.EMPRESA = PEC_KIT_SERVICO.EMPRESA
                                           AND PK.KIT = PEC_KIT_SERVICO.KIT
                                           AND PK.CALCULA_PRECO = 'N')
                              AND SERVICO = :servico
                              AND EMPRESA = :empresa ";

            // The anonymous property names match the lower-case binds :empresa, :servico and
            // :unidadeTempo.
            DbContext.Execute(sql, new {empresa, servico, unidadeTempo}, transaction);
        }
    }
}

/*
 * Reads and updates columns of OFI_SOLICITACAO, the request table keyed by EMPRESA, REVENDA,
 * CONTATO and NRO_SOLICITACAO. Some methods work on one request, and others cover every request of
 * a contact. All SQL goes through the shared DbContext with named parameters, and the optional
 * transaction is passed on so a caller can group several of these calls. The three methods that
 * take a model and write text fields open, commit and roll back their own transaction only when
 * none is given. Cancellation sets SITUACAO 8, which several reads here leave out.
 * AlteraPendFrenteCaixaSim sets the pending-checkout flag that ObtemContatoFiltrado later checks.
 */
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Data;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Models;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        /// <summary>
        /// Writes POLITICA_PRECO_SERVICO on the single request named by the four key values. The
        /// anonymous object's member names match the :placeholders, which is how each value reaches
        /// its slot.
        /// </summary>
        public void AtualizarPoliticaPrecoServico(int empresa, int revenda, long contato, int nroSolicitacao, int politicaPreco, DbTransaction dbTransaction = null)
        {
            string sqlCmd = @"Update OFI_SOLICITACAO
                            set POLITICA_PRECO_SERVICO = :politicaPreco
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            // The result of Execute is not read, so this method does not check whether any request
            // matched the key.
            DbContext.Execute(sqlCmd, new { empresa, revenda, contato, nroSolicitacao, politicaPreco }, dbTransaction);
        }

        /// <summary>
        /// Same key as the service version, but this writes the parts policy column.
        /// AlterarPoliticaPrecoPeca can instead reach every request of a given TIPO_SERVICO_OS.
        /// </summary>
        public void AtualizarPoliticaPrecoPeca(int empresa, int revenda, long contato, int nroSolicitacao, int politicaPreco, DbTransaction dbTransaction = null)
        {
            string sqlCmd = @"Update OFI_SOLICITACAO
                            set POLITICA_PRECO_PECA = :politicaPreco
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            DbContext.Execute(sqlCmd, new { empresa, revenda, contato, nroSolicitacao, politicaPreco }, dbTransaction);
        }

        public int? ObterPoliticaPrecoPeca(int empresa, int revenda, long contato, int nroSolicitacao, DbTransaction dbTransaction = null)
        {
            string sqlCmd = @"Select POLITICA_PRECO_PECA
                           from OFI_SOLICITACAO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            // Reading as int? lets a NULL POLITICA_PRECO_PECA come back as null instead of a
            // number.
            return DbContext.ObterScalar<int?>(sqlCmd, new { empresa, revenda, contato, nroSolicitacao }, dbTransaction);
        }

        /// <summary>
        /// Reads TIPO_SERVICO, the service type code. This is a different column from
        /// TIPO_SERVICO_OS, which the counts below use. This method takes an IDbTransaction, while
        /// the update methods above take a DbTransaction.
        /// </summary>
        public string ObterTipoServico(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
        {
            string sqlCmd = @"Select TIPO_SERVICO
                           from OFI_SOLICITACAO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.ObterScalar<string>(sqlCmd, new { empresa, revenda, contato, nroSolicitacao }, dbTransaction);
        }

        /// <summary>
        /// This runs four separate counts, one per TIPO_SERVICO_OS code ('E', 'R', 'G', 'I'), and
        /// turns each into a flag. A contact with no requests gets all four flags false. Codes
        /// other than these four are never reported.
        /// </summary>
        public OfiSolicitacaoTipoServicoExistenteModel ObterTipoServicosExistentes(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            // Each flag is filled from its own query, so the database is queried four times per
            // call.
            var request = new OfiSolicitacaoTipoServicoExistenteModel();

            // Each of the four counts below leaves out requests with SITUACAO 0 or 8. A contact
            // whose only 'E' request is cancelled (8) therefore reports PossuiServicoExterno as
            // false.
            string sqlCmd = @"Select count(NRO_SOLICITACAO)
                           from OFI_SOLICITACAO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and TIPO_SERVICO_OS = 'E'
                            and SITUACAO not in (0, 8)";

            // count(NRO_SOLICITACAO) skips rows whose NRO_SOLICITACAO is NULL. The "> 0" turns any
            // count of one or more into true.
            request.PossuiServicoExterno = DbContext.ObterScalar<int>(sqlCmd, new { empresa, revenda, contato }, dbTransaction) > 0;

            sqlCmd = @"Select count(NRO_SOLICITACAO)
                       from OFI_SOLICITACAO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and TIPO_SERVICO_OS = 'R'
                        and SITUACAO not in (0, 8)";

            request.PossuiServicoRevisao = DbContext.ObterScalar<int>(sqlCmd, new { empresa, revenda, contato }, dbTransaction) > 0;

            sqlCmd = @"Select count(NRO_SOLICITACAO)
                       from OFI_SOLICITACAO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and TIPO_SERVICO_OS = 'G'
                        and SITUACAO not in (0, 8)";

            request.PossuiServicoGarantia = DbContext.ObterScalar<int>(sqlCmd, new { empresa, revenda, contato }, dbTransaction) > 0;

            sqlCmd = @"Select count(NRO_SOLICITACAO)
                       from OFI_SOLICITACAO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        and TIPO_SERVICO_OS = 'I'
                        and SITUACAO not in (0, 8)";

            request.PossuiServicoInterno = DbContext.ObterScalar<int>(sqlCmd, new { empresa, revenda, contato }, dbTransaction) > 0;

            return request;
        }

        /// <summary>
        /// Lists every budget line of the contact across all of its requests, lets the user pick
        /// the rejected or cancelled ones, and returns the SelRegistro that holds the pick. ITEM
        /// comes from OFI_SERVICO.MAODEOBRA for services and from PEC_ITEM_ESTOQUE.ITEM_ESTOQUE_PUB
        /// for parts. When no such row exists, the scalar subquery yields NULL.
        /// </summary>
        public SelRegistro ObterLancamentosRejeitados(OfiSolicitacaoPadraoModel request)
        {
            // Service items ('S') and part items ('P') of the contact's budgets are merged into
            // one list. Because the union has no ALL, duplicate rows are collapsed. The ITEM and
            // DESCRICAO columns are cast to the same widths in both branches so the union columns
            // line up.
            string sql = $@"select cast('S' as Varchar(1)) TIPO,
                                cast((select MAODEOBRA from OFI_SERVICO
                                       where EMPRESA = ORC.EMPRESA 
                                         and SERVICO = ORC.SERVICO) AS VARCHAR(20)) ITEM,
                                cast(ORC.DESCRICAO AS VARCHAR(90)) DESCRICAO,
                                ORC.QUANTIDADE,
                                ORC.NRO_ORCAMENTO,
                                ORC.NRO_SOLICITACAO,
                                ORC.NRO_LANCAMENTO
                           from OFI_SERVICO_ORCAMENTO ORC
                          where ORC.EMPRESA = {request.Empresa}
                            and ORC.REVENDA = {request.Revenda}
                            and ORC.CONTATO = {request.Contato} 
                          union 
                         select cast('P' as Varchar(1)) TIPO,
                                cast((select ITEM_ESTOQUE_PUB from PEC_ITEM_ESTOQUE 
                                       where EMPRESA = ORC.EMPRESA
                                         and ITEM_ESTOQUE = ORC.ITEM_ESTOQUE) AS VARCHAR(20)) ITEM,
                                cast((select DES_ITEM_ESTOQUE from PEC_ITEM_ESTOQUE
                                       where EMPRESA = ORC.EMPRESA
                                         and ITEM_ESTOQUE = ORC.ITEM_ESTOQUE) AS VARCHAR(90)) DESCRICAO,
                                ORC.QUANTIDADE,
                                ORC.NRO_ORCAMENTO,
                                ORC.NRO_SOLICITACAO,
                                ORC.NRO_LANCAMENTO
                           from OFI_PECA_ORCAMENTO ORC
                          where ORC.EMPRESA = {request.Empresa}
                            and ORC.REVENDA = {request.Revenda}
                            and ORC.CONTATO = {request.Contato}";


            // The key of a selected row joins Tipo, Orçamento, Sol and Lcto with "." and separates
            // selected rows with ",". For example, two picks could come back as
            // "S.10.1.3,P.10.2.1". The selection starts empty, and several rows can be picked.
            var selecionar = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo;Orçamento;Sol;Lcto",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Tipo", "Item", "Descrição", "Quant", "Orçamento", "Sol", "Lcto" },
                fCommandText = sql,
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = "",
                fCaption = "Selecione o item rejeitado/cancelado"
            };
            // execute runs fCommandText with the settings above. The same object is returned, so
            // the caller reads from it whatever execute left there.
            selecionar.execute();

            return selecionar;
        }

        /// <summary>
        /// Unlike AtualizarPoliticaPrecoPeca, this filters by TIPO_SERVICO_OS, and nroSolicitacao
        /// is optional. tipoServicoOs is a char bound as :tipoServicoOs.
        /// </summary>
        public void AlterarPoliticaPrecoPeca(int empresa, int revenda, long contato, char tipoServicoOs, int politicaPreco, int nroSolicitacao = 0, DbTransaction dbTransaction = null)
        {

            string sqlCmd = @"Update OFI_SOLICITACAO
                            set POLITICA_PRECO_PECA = :politicaPreco
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and TIPO_SERVICO_OS = :tipoServicoOs";

            // With nroSolicitacao of 0 or less, the update reaches every request of the contact
            // that has the given TIPO_SERVICO_OS, not one request. Passing 0 is the way to reprice
            // all of them at once.
            if (nroSolicitacao > 0)
            {
                // nroSolicitacao is an int, so only digits go into the text. For example, 12
                // appends " and NRO_SOLICITACAO = 12 ". The leading space keeps it apart from the
                // preceding condition.
                sqlCmd += $" and NRO_SOLICITACAO = {nroSolicitacao} ";
            }

            // The parameter object has no nroSolicitacao, because when it applies it is already
            // part of the SQL text.
            DbContext.Execute(sqlCmd, new { empresa, revenda, contato, tipoServicoOs, politicaPreco }, dbTransaction);
        }

        /// <summary>
        /// Writes the single-character REVISAO_EXPRESSA flag on one request. The value is stored as
        /// given, with no check of which characters are allowed.
        /// </summary>
        public void AltualizarRevisaoExpressa(int empresa, int revenda, long contato, int nroSolicitacao, char revisaoExpressa, DbTransaction dbTransaction = null)
        {
            string sqlCmd = @"Update OFI_SOLICITACAO 
                                set REVISAO_EXPRESSA = :revisaoExpressa
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and CONTATO = :contato
                                and NRO_SOLICITACAO = :nroSolicitacao";

            DbContext.Execute(sqlCmd, new { empresa, revenda, contato, nroSolicitacao, revisaoExpressa }, dbTransaction);
        }

        /// <summary>
        /// This counts only this contact's requests whose TIPO_SERVICO is exactly 'ISB'. A contact
        /// with none returns 0.
        /// </summary>
        public int ObterTotalPorTipoServicoISB(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"select count(CONTATO)
                            from OFI_SOLICITACAO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato
                             and TIPO_SERVICO = 'ISB'";

            // count(CONTATO) counts every matching row, because CONTATO is equal to :contato in
            // each of them and so is never NULL there.
            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Writes the six complaint columns of one request. For Renault revendas, it may first
        /// require that all of them are present.
        /// </summary>
        public void AtualizarInformacoesAdicionais(OfiSolicitacaoInformacoesAdicionaisModel request, IDbTransaction dbTransaction = null)
        { 
            // The Renault checklist rule applies only when both the request's
            // ReclameClienteRenault and the revenda's UtilizaChecklistRen are 'S'. In that case
            // all six complaint fields must be non-null before anything is written. For other
            // brands, null fields are written as nulls.
            if(CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda), "RENA"))
            {
                // The revenda's Renault parameters are read only on this branch.
                // UtilizaChecklistRen is one of the two flags tested below.
                var renParametro = renParametroModulo.ObterRenParametro(request.Empresa, request.Revenda);
                // The ReclameClienteRenault flag is taken from the stored request, not from the
                // incoming model.
                var cliente = ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao);
                var clienteRenault = cliente.ReclameClienteRenault;

                // The checklist flags are compared to the character 'S'. Any other value, such as
                // 'N' or a blank, skips the requirement.
                if (clienteRenault == (char) 'S' && renParametro.UtilizaChecklistRen == (char) 'S')
                {
                    // This validation runs before any transaction is opened, so when it throws,
                    // nothing has been written and there is nothing to roll back.
                    if (request.QuandoOcorrem == null ||
                        request.OndeOcorrem == null ||
                        request.FreqOcorrem == null ||
                        request.HistVeiculo == null ||
                        request.TipoBarulho == null ||
                        request.TipoPiso == null)
                        throw new BeltaroException("É necessário enviar todas as informações adicionais preenchidas.");
                }
            }

            // dbControle records whether this method opened the transaction. Only then does it
            // commit or roll back, so a caller's transaction is left for the caller to finish.
            var dbControle = false;

            if (dbTransaction == null)
            {
                // CommitTransaction and RollbackTransaction take no argument, so they act on the
                // transaction DbContext began here. Execute is given the same one.
                dbTransaction = DbContext.BeginTrasaction();
                dbControle = true;
            }

            try
            {
                string sqlCmd = @"Update OFI_SOLICITACAO
                               set QUANDO_OCORREM = :QuandoOcorrem, 
                                   ONDE_OCORREM   = :OndeOcorrem, 
                                   FREQ_OCORREM   = :FreqOcorrem,
                                   HIST_VEICULO   = :HistVeiculo,
                                   TIPO_BARULHO   = :TipoBarulho,
                                   TIPO_PISO      = :TipoPiso
						     where EMPRESA = :Empresa
							   and REVENDA = :Revenda
							   and CONTATO = :Contato
							   and NRO_SOLICITACAO = :NroSolicitacao";

                // The request model itself is the parameter object. Its properties QuandoOcorrem,
                // Empresa, NroSolicitacao and so on supply the :names, so renaming a property
                // breaks its binding.
                DbContext.Execute(sqlCmd, request, dbTransaction);

                if (dbControle) 
                    DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                if (dbControle) 
                    DbContext.RollbackTransaction();

                // Every failure, including one already raised as a BeltaroException, is rethrown
                // as a new BeltaroException that carries only the message text.
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Writes DES_DIAGNOSTICO on one request, using the same
        /// own-transaction-only-when-none-given pattern as AtualizarInformacoesAdicionais.
        /// </summary>
        public void AtualizarObservacao(OfiSolicitacaoObservacaoModel request, IDbTransaction dbTransaction = null)
        {
            // Only null is rejected here. An empty string is still written to DES_DIAGNOSTICO.
            if(request.Descricao == null) 
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Descricao"));

            var dbControle = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                dbControle = true;
            }

            try
            {
                string sqlCmd = @"Update OFI_SOLICITACAO
                               set DES_DIAGNOSTICO = :Descricao 
						     where EMPRESA = :Empresa
							   and REVENDA = :Revenda
							   and CONTATO = :Contato
							   and NRO_SOLICITACAO = :NroSolicitacao";

                // Descricao from the model binds to :Descricao, and the key properties bind to the
                // where clause.
                DbContext.Execute(sqlCmd, request, dbTransaction);

                if (dbControle) 
                    DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                if (dbControle) 
                    DbContext.RollbackTransaction();

                // As above, the caller sees a BeltaroException with the original message and not
                // the original exception type.
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Writes DES_SOLICITACAO_DETALHADA on one request. Both validations run before any
        /// transaction exists.
        /// </summary>
        public void AtualizarDescricaoDetalhada(OfiSolicitacaoDetalhadaModel request, IDbTransaction dbTransaction = null)
        { 
            // The null check comes before the permission check, so a missing description is
            // reported even to a user without permission for function 491.
            if(request.DescricaoDetalhada == null) 
                throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "DescricaoDetalhada"));

            // Permission is checked for request.Usuario against function 491. A user without it
            // gets the message that names the function number.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 491))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 491));

            var dbControle = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                dbControle = true;
            }

            try
            {
                string sqlCmd = @"Update OFI_SOLICITACAO
                               set DES_SOLICITACAO_DETALHADA = :DescricaoDetalhada 
						     where EMPRESA = :Empresa
							   and REVENDA = :Revenda
							   and CONTATO = :Contato
							   and NRO_SOLICITACAO = :NroSolicitacao";

                // DescricaoDetalhada and the key properties of the model supply the named
                // parameters.
                DbContext.Execute(sqlCmd, request, dbTransaction);

                if (dbControle) 
                    DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                if (dbControle) 
                    DbContext.RollbackTransaction();

                throw new BeltaroException(ex.Message);
            }
        }
        /// <summary>
        /// Returns every request of the contact in NRO_SOLICITACAO order ("order by 1"), with the
        /// column aliases matching the properties of ToyPreOSSolicitacaoCompletaModel. RM is '*'
        /// when the contact has at least one revision-contract part or service row whose STATUS is
        /// not 'AB'.
        /// </summary>
        public List<ToyPreOSSolicitacaoCompletaModel> ObterSolicitacoesToyPreOS(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // The count subquery filters only by the contact and is not tied to the outer OS row.
            // For example, if only request 2 has a contract service row with STATUS other than
            // 'AB', requests 1, 2 and 3 all get '*'. union all keeps duplicates, but only whether
            // the count is above zero matters.
            string sql = $@"
                        select OS.NRO_SOLICITACAO CodItem, 
                                    OS.DES_SOLICITACAO Descricao, 
                                    OS.TIPO_SERVICO TipoOS, 
                                    OS.REVISAO_EXPRESSA RevisaoExpressa 
                                   ,(Case when (select count(1) from ( 
                                      select OCRP.EMPRESA 
                                        from OFI_CONTRATO_REVISAO_PECA OCRP, OFI_SOLICITACAO OS1  
                                       where OCRP.EMPRESA = OS1.EMPRESA 
                                         and OCRP.REVENDA = OS1.REVENDA 
                                         and OCRP.PECA_SOL_CONTATO = OS1.CONTATO 
                                      and OCRP.PECA_SOL_NRO_SOLICITACAO = OS1.NRO_SOLICITACAO 
                                         and OCRP.STATUS <> 'AB'
                                         and OS1.EMPRESA = :Empresa
                                         and OS1.REVENDA = :Revenda
                                         and OS1.CONTATO = :Contato
                                       union all 
                                      select OCRS.EMPRESA 
                                        from OFI_CONTRATO_REVISAO_SERVICO OCRS, OFI_SOLICITACAO OS2 
                                       where OCRS.EMPRESA = OS2.EMPRESA 
                                         and OCRS.REVENDA = OS2.REVENDA 
                                         and OCRS.SERVICO_SOL_CONTATO = OS2.CONTATO 
                                         and OCRS.SERVICO_SOL_NRO_SOLICITACAO = OS2.NRO_SOLICITACAO 
                                         and OCRS.STATUS <> 'AB'
                                         and OS2.EMPRESA = :Empresa
                                         and OS2.REVENDA = :Revenda
                                         and OS2.CONTATO = :Contato
                                 )D)>0 then '*' else '' end) RM 
                               from OFI_SOLICITACAO OS 
                              where OS.EMPRESA = :Empresa
                                and OS.REVENDA = :Revenda
                                and OS.CONTATO = :Contato
                              order by 1 
                        ";

            return DbContext.ObterLista<ToyPreOSSolicitacaoCompletaModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);
        }
        /// <summary>
        /// Finds one request of the contact by TIPO_SERVICO_OS, TIPO_SERVICO and description, and
        /// returns its key with SITUACAO. pTipoServico is compared exactly as given, without
        /// trimming or case change.
        /// </summary>
        public OfiSolicitacaoDadosSimplesModel ObterSolicitacaoDadosSimplesPelaDescricao(int pEmpresa, int pRevenda, long pContato, string pDescricao, TipoServicoOficinaEnum pTipoServicoOs, string pTipoServico)
        {

            // The description is compared trimmed and upper-cased on both sides, so " Troca de
            // oleo" matches "TROCA DE OLEO". MontaSQLTop builds the row-limited form for Oracle or
            // for the other database as DbContext reports.
            string SqlTop = CNPUtils.MontaSQLTop(@" EMPRESA Empresa,
                                                    REVENDA Revenda,
                                                    CONTATO Contato,
                                                    NRO_SOLICITACAO NroSolicitacao,
                                                    SITUACAO Situacao 
                                                    From OFI_SOLICITACAO
                                                    Where EMPRESA = :Empresa 
													    and REVENDA = :Revenda	
														and CONTATO = :Contato
														and TIPO_SERVICO_OS = :TipoServicoOs
														and TIPO_SERVICO = :TipoServico
													    and UPPER(TRIM(DES_SOLICITACAO)) = :Descricao", DbContext.IsOracle());

            // pDescricao must not be null, because ToUpper is called on it directly.
            return DbContext.Obter<OfiSolicitacaoDadosSimplesModel>(SqlTop, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, Descricao = pDescricao.ToUpper().Trim(), TipoServicoOs = pTipoServicoOs.ObterDescricao(), TipoServico = pTipoServico });
        }

        public bool ExisteSolicitacaoTipoServicoOS(int pEmpresa, int pRevenda, long pContato, TipoServicoOficinaEnum pTipoServicoOs, bool pIgual = true)
        {
            // With pIgual false, the check becomes "is there any request of this contact whose
            // TIPO_SERVICO_OS differs from the given one".
            string SqlTipo = pIgual ? " = " : " <> ";
            // The operator comes from one of two fixed strings, and the service type is still
            // bound as a parameter. ObterDescricao gives the text that is compared with
            // TIPO_SERVICO_OS. No transaction is passed, so this check does not join a caller's
            // transaction.
            return ExisteRegistro("OFI_SOLICITACAO", @"EMPRESA = :Empresa 
													    and REVENDA = :Revenda	
														and CONTATO = :Contato
														and TIPO_SERVICO_OS " + SqlTipo + " :TipoServicoOs",
                new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, TipoServicoOs = pTipoServicoOs.ObterDescricao() }); 
        }

        /// <summary>
        /// Reads NRO_ORCAMENTO of one request. A NULL column, such as one cleared by
        /// CancelaSolicitacao, comes back as null through int?.
        /// </summary>
        public int? ObterNroOrcamento(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {

            string SqlTop = @"Select NRO_ORCAMENTO
                            From OFI_SOLICITACAO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and NRO_SOLICITACAO = :NroSolicitacao";

            return DbContext.ObterScalar<int?>(SqlTop, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao }, transaction);
        }

        public int? ObterNroOrcamentoContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Without a request number, this query can match several rows. The result is whatever
            // single value ObterScalar returns from them.
            string sql = @"Select NRO_ORCAMENTO
                            From OFI_SOLICITACAO
                            Where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and CONTATO = :contato";

            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Reads TIPO_REVISAO_SERVICO of one request as int?, so a request without a revision type
        /// gives null.
        /// </summary>
        public int? ObterTipoRevisaoServico(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            string SqlTop = @"Select TIPO_REVISAO_SERVICO
                            From OFI_SOLICITACAO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and NRO_SOLICITACAO = :NroSolicitacao";

            return DbContext.ObterScalar<int?>(SqlTop, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao }, transaction);
        }
        public bool ExisteRegistroTipoRevisaoServico(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // True when any request of the contact has TIPO_REVISAO_SERVICO filled in, whatever
            // its SITUACAO.
            return ExisteRegistro("OFI_SOLICITACAO", @"EMPRESA = :Empresa
                                                                and REVENDA = :Revenda
                                                                and CONTATO = :Contato
                                                                and TIPO_REVISAO_SERVICO is not null", new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);

        }

        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            // base. selects the inherited form that takes a table name and a condition. This
            // overload only fixes the table and the contact key.
            return base.ExisteRegistro("OFI_SOLICITACAO", @"EMPRESA = :Empresa
                                                                and REVENDA = :Revenda
                                                                and CONTATO = :Contato", new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction);

        }
        /// <summary>
        /// Cancels one request by setting SITUACAO to 8 and clearing NRO_ORCAMENTO. The description
        /// and reason are written only when supplied, so existing values stay when they are absent.
        /// </summary>
        public void CancelaSolicitacao(OfiSolicitacaoCancelaModel parametros, IDbTransaction transaction = null)
        {
            var sqlAddCamposAtulizaDescMotivoCancel = string.Empty;
            // An empty description counts as absent, like null, and leaves DES_CANCELAMENTO
            // unchanged.
            if (!string.IsNullOrEmpty(parametros.DesCancelamento))
            {
                sqlAddCamposAtulizaDescMotivoCancel = ", DES_CANCELAMENTO = :DesCancelamento";
            }
            if (parametros.MotivoCancelamento.HasValue)
            {
                // "+=" lets the two fragments combine. For example, with a description and reason
                // 3, the text becomes ", DES_CANCELAMENTO = :DesCancelamento, MOTIVO_CANCELAMENTO
                // = :MotivoCancelamento".
                sqlAddCamposAtulizaDescMotivoCancel += ", MOTIVO_CANCELAMENTO = :MotivoCancelamento";
            }

            // Only the fixed fragments are placed in the text. The values themselves still bind by
            // name from parametros.
            var SqlCmd = @$"Update OFI_SOLICITACAO Set
                                NRO_ORCAMENTO = NULL,
                                SITUACAO = 8
                                {sqlAddCamposAtulizaDescMotivoCancel}
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and NRO_SOLICITACAO = :NroSolicitacao";

            // parametros must expose Empresa, Revenda, Contato and NroSolicitacao, plus
            // DesCancelamento or MotivoCancelamento when their fragments were added.
            DbContext.Execute(SqlCmd, parametros, transaction);
        }

        public int ObterNumeroCOODav(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The COO number is read from the contact's lowest-numbered request. For example, with
            // requests 1, 2 and 3, the value comes from request 1.
            string SqlTop = @"Select NUMERO_COO_DAV from OFI_SOLICITACAO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato
                              and NRO_SOLICITACAO = (Select min(NRO_SOLICITACAO) from OFI_SOLICITACAO
                                                      where EMPRESA = :empresa
                                                        and REVENDA = :revenda
                                                        and CONTATO = :contato)";

            // Reading into a non-nullable int means a missing row or a NULL column does not come
            // back as null.
            return DbContext.ObterScalar<int>(SqlTop, new { empresa, revenda, contato }, transaction);
        }

        public ClienteFaturamentoSCAModel ObterClienteFaturamentoSCA(int empresa, int revenda, long contato)
        {
            // Only warranty requests ('G') that are not in SITUACAO 8 or 9 are joined to their
            // service type to find the billing and invoice customers. Obter returns a single model
            // even if several requests match.
            string sql = @"select OTS.CLIENTE_EMISSAO_NF_PECAS as ClienteEmissaoNFPecas, 
                               OTS.CLIENTE_FATURAMENTO_PECAS as ClienteFaturamentoPecas, 
                               OTS.CLIENTE_EMISSAO_NF_SERVICOS as ClienteEmissaoNFServicos, 
                               OTS.CLIENTE_FATURAMENTO_SERVICOS as ClienteFaturmentoServicos
                          from OFI_SOLICITACAO OS 
                         inner join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OS.EMPRESA
                                                         and OTS.REVENDA = OS.REVENDA 
                                                         and OTS.TIPO_SERVICO = OS.TIPO_SERVICO) 
                         where OS.EMPRESA = :empresa
                           and OS.REVENDA = :revenda
                           and OS.CONTATO = :contato
                           and OS.SITUACAO not in (8, 9) 
                           and OS.TIPO_SERVICO_OS = 'G'";

            // ClienteFaturmentoServicos is the alias as written, so it must match the model
            // property name for the value to map.
            return DbContext.Obter<ClienteFaturamentoSCAModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// contatosSelec holds the selected contacts separated by ",". Each one is read as a
        /// number and placed in the IN list.
        /// </summary>
        public void AnulaNumeroCOOeContadorCupomFiscal(int empresa, int revenda, string contatosSelec, IDbTransaction transaction = null)
        {
            // The update has no NRO_SOLICITACAO filter, so it clears CONTADOR_CUPOM_FISCAL and
            // NUMERO_COO on every request of each listed contact. long.Parse throws on an empty or
            // non-numeric piece. For example, "10, 20" gives 10 and 20, but "10," fails on the
            // empty second piece.
            DbContext.Execute(@"UPDATE OFI_SOLICITACAO set CONTADOR_CUPOM_FISCAL = null,
                                                                    NUMERO_COO = null
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO in :contatosSelec", new { empresa, revenda, contatosSelec = contatosSelec.Split(',').Select(c => long.Parse(c.Trim())).ToArray() }, transaction);
        }

        public void AlteraPendFrenteCaixaSim(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // The pending-checkout flag is set only on 'C' requests with SITUACAO below 8. For
            // other requests the update changes no rows and raises no error.
            DbContext.Execute(@"update OFI_SOLICITACAO set PEND_FRENTE_CAIXA = 'S'
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and CONTATO = :contato
                                                    and NRO_SOLICITACAO = :nroSolicitacao
                                                    and SITUACAO < 8
                                                    and TIPO_SERVICO_OS = 'C'", new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao
            },
                        transaction);
        }

        public string ObtemContatoFiltrado(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // This returns the contact only while it is an open 'C' request with the
            // pending-checkout flag set. A NULL flag counts as 'N', so a contact that was never
            // flagged is not returned.
            return DbContext.Obter<string>(@"SELECT OS.CONTATO
                                                from OFI_SOLICITACAO OS
                                               where OS.EMPRESA = :empresa
                                                 and OS.REVENDA = :revenda
                                                 and OS.CONTATO = :contato
                                                 and OS.SITUACAO < 8
                                                 and OS.TIPO_SERVICO_OS = 'C'
                                                 and COALESCE(OS.PEND_FRENTE_CAIXA, 'N') = 'S'",
                                                 new { empresa, revenda, contato }, 
                                                 transaction);
        }
    }
}

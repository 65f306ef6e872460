/*
 * Moves money between bank accounts and can also settle a payable title as part of the same
 * transfer. ExecutaTransferencia is the entry point. It validates the request through ValidaDados
 * and reserves operation numbers. Inside one database transaction it can insert the title payment,
 * then calls LancaBanco for the outgoing entry and, when a destination exists, for the incoming
 * one. Once that transaction commits, accounting is posted through ContabilidadeModulo. If that
 * posting fails, DesfazLancaBanco and DesfazFinTituloPagamento delete the committed rows in their
 * own steps, because the original transaction can no longer be rolled back.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.SisLog;
using MelveLin.SisLog.Modulo;
using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Requests.Financeiro;
using System.Data.Common;
using System.Runtime.ExceptionServices;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Module for bank transfers; the DbContext from BaseModulo is used by every query here, with
    /// or without an explicit transaction.
    /// </summary>
    public class FinTransferenciaModulo : BaseModulo
    {
        /// <summary>
        /// Insere uma operacao financeira
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Usuario"></param>
        /// <param name="iLcRevendaPagamento"></param>
        /// <param name="Transacao"></param>
        /// <returns></returns>
        public int GeraOperacaoFinanceira(int Empresa, int Usuario, int iLcRevendaPagamento, IDbTransaction Transacao)
        {
            // This helper is built on the module's own DbContext, so the numbering lookup below
            // can join the caller's transaction.
            FuncoesGerais geral = new FuncoesGerais(this.DbContext);

            string sSql;
            // The number is reserved inside the caller's transaction, so it is tied to the
            // GER_OPERACAO row inserted next.
            int Operacao = geral.BuscaProximoNumeroTran(Empresa, iLcRevendaPagamento, "GER_OPERACAO", "OPERACAO", 1, "", 0, Transacao);

            // The description is a fixed literal. Here the operation date is a full timestamp,
            // whereas LancaBanco stores only the date part.
            sSql = @"INSERT INTO GER_OPERACAO
          (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO) 
            VALUES
          (:Empresa,:iLcRevendaPagamento,:Operacao ,:DATAOPERACAO, 'OPERACAO FINANCEIRA', :Usuario)";

            this.DbContext.Execute(sSql, new { Empresa, iLcRevendaPagamento, Operacao, Usuario, DATAOPERACAO = DateTime.Now }, Transacao);

            // The caller keeps this number as the title payment's OPERACAO;
            // DesfazFinTituloPagamento later matches on it.
            return Operacao;
        }

        /// <summary>
        /// Executa a transferência de fundos entre contas
        /// </summary>
        /// <param name="Transferencia"></param>
        /// <returns></returns>
        public object ExecutaTransferencia(FinTransferenciaModel Transferencia, bool StoneBanking = false, FinTituloChaveModel TituloTransferencia = null)
        {
            // Stays 0 unless a title payment is recorded; it is only read for undo when
            // CalculoValFederais is true.
            int NroPagamento = 0;
            string Departamento;
            string TipoCobranca;
            // Becomes true only when a title payment row was inserted. It then drives the history
            // link, the title status update and the extra undo steps.
            bool CalculoValFederais = false;
            // Set in the same branch that sets CalculoValFederais, so every later read of it is
            // guarded by that flag.
            Historico dados = null;

            // -1 means no financial operation was created; DesfazFinTituloPagamento skips its
            // delete for any value below 0.
            int Origem = -1;

            //Valida Dados
            ValidaDados(Transferencia, StoneBanking);

            // Set to true before the try block, so the post-commit accounting block runs whenever
            // the transaction committed.
            bool bRetorno;

            //Gera Numero Operacao
            int iLcOperacao = new FuncoesGerais().BuscaProximoNumero(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0); //Operação Gerada Através do Lançamento Bancário do Título
            // This number becomes the TITULO of the bank entry's FIN_TITULO row; the history link
            // and the undo step use it too.
            int iLcOperacaoTitulo = new FuncoesGerais().BuscaProximoNumero(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, "FIN_TITULO", "LANCA_BANCO", 1, "", 0); //Lança Banco gerado apartir do pagamento do título
            //dados do banco de destino
            int iLcOperacaoDestino = -1;
            // Both destination numbers stay -1 when there is no destination, and no destination
            // entry is posted then.
            int iLcOperacaoTituloDestino = -1;

            if (Transferencia.DadosDestino != null)
            {
                // The destination company falls back to the transfer's company when none is given.
                iLcOperacaoDestino = new FuncoesGerais().BuscaProximoNumero(Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa, Transferencia.DadosDestino.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);
                iLcOperacaoTituloDestino = new FuncoesGerais().BuscaProximoNumero(Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa, Transferencia.DadosDestino.Revenda, "FIN_TITULO", "LANCA_BANCO", 1, "", 0);
            }

            //begin transaction


            var Conn = DbContext.BeginTrasaction();

            // Holds the cross reference returned by LancaBanco. -1 means no FIN_TITULO row was
            // written, and it is passed on to the accounting posts.
            long iRetorno = -1;
            long iRetornoDestino = -1;


            //Realiza os lançamentos
            try
            {
                //Verifica se a operação vem do modal de baixar o título.
                bRetorno = true;
                // A title key means the transfer also pays a payable title; without one this whole
                // block is skipped.
                if (TituloTransferencia != null)
                {
                    // The title is checked against the transfer amount. If the check does not
                    // succeed, the transfer goes on as a plain bank transfer and no payment is
                    // recorded.
                    ExisteTituloResult existeTitulo = new FinPagamentoStoneModulo().ExisteTitulo(TituloTransferencia.Empresa, TituloTransferencia.Revenda,
                        TituloTransferencia.Titulo, TituloTransferencia.Duplicata,
                        TituloTransferencia.Cliente, Transferencia.Valor);

                    // Everything in this branch runs inside Conn, so the commit or rollback
                    // further down covers the payment insert as well.
                    if (existeTitulo.Sucesso)
                    {
                        //Busca o valor do próximo pagamento
                        NroPagamento = BuscaProximoNumeroPagamento(TituloTransferencia.Empresa, TituloTransferencia.Revenda, TituloTransferencia.Titulo,
                            existeTitulo.Cliente, TituloTransferencia.Duplicata, Conn);

                        // This operation becomes the payment's OPERACAO (Origem). From here on a
                        // failure after commit can remove the payment by that key.
                        Origem = GeraOperacaoFinanceira(Transferencia.Empresa, Transferencia.Usuario, Transferencia.Revenda, Conn);

                        CalculoValFederais = true;

                        #region Verificação Departamento



                        // Reads the title's department, origin, collection type and operation so
                        // the payment row can copy department and collection type.
                        string cSQL = @"SELECT DEPARTAMENTO, ORIGEM, TIPO_COBRANCA, OPERACAO from FIN_TITULO
                                        where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and TITULO = :Titulo
                                        and DUPLICATA = :Duplicata
                                        and CLIENTE = :Cliente
                                        and TIPO = 'CP'";

                        var result = this.DbContext.ToDictionary(cSQL, new
                        {
                            Empresa = Transferencia.Empresa,
                            Revenda = Transferencia.Revenda,
                            Titulo = TituloTransferencia.Titulo,
                            Duplicata = TituloTransferencia.Duplicata,
                            Cliente = existeTitulo.Cliente
                        }, Conn);

                        // An empty column value becomes null here, so the payment row stores NULL
                        // instead of an empty string.
                        Departamento = string.IsNullOrEmpty((result["DEPARTAMENTO"]).ToString()) ? null : (result["DEPARTAMENTO"]).ToString();
                        int iOrigem = (result["ORIGEM"]).ToString().Length > 0 ? int.Parse((result["ORIGEM"]).ToString()) : 0;
                        TipoCobranca = string.IsNullOrEmpty((result["TIPO_COBRANCA"]).ToString()) ? null : (result["TIPO_COBRANCA"]).ToString();
                        int iCRevendaOperacao = (result["OPERACAO"]).ToString().Length > 0 ? int.Parse((result["OPERACAO"]).ToString()) : 0;


                        #endregion

                        //Pega Referencia Cruzada 
                        ContabilidadeModulo contabilidade = new ContabilidadeModulo();
                        // Cross reference for the payable payment ("CP"/"PG") on the origin bank
                        // and origin; it feeds REFCRUZADA in the payment insert.
                        var refCruzada = contabilidade.BuscaCruzada(Transferencia.Empresa, Transferencia.Revenda, null, Transferencia.DadosOrigem.Banco, Transferencia.DadosOrigem.Origem, "CP", "PG", "S", "", Transferencia.Usuario);

                        // Only the fields that InsertFinTitulo reads are filled; the title revenue
                        // flag is set but not read there.
                        var pagamento = new ProcessaPagamentoRequest()
                        {
                            BaixaRevendaTitulo = true,
                            Banco = Transferencia.DadosOrigem.Banco,
                            Empresa = Transferencia.Empresa,
                            Revenda = Transferencia.Revenda,
                            Grupo = Transferencia.DadosOrigem.Grupo,
                            Transacao = Transferencia.DadosOrigem.Transacao,
                            Usuario = Transferencia.Usuario
                        };


                        // CAIXA is always NULL. The parameter names must match the properties of
                        // the object built by InsertFinTitulo.
                        string sSqlFinTituloPagamento = @"
                             INSERT INTO FIN_TITULO_PAGAMENTO 
                             (EMPRESA, REVENDA, TITULO,
                             DUPLICATA, CLIENTE, TIPO,
                             NRO_PAGAMENTO, TIPO_COBRANCA, DEPARTAMENTO,
                             CAIXA, BANCO, DTA_PAGAMENTO, DTA_CONTABIL,
                             VAL_PAGAMENTO, VAL_ACRESCIMO, VAL_DESCONTO,
                             VAL_MULTA, 
                             VAL_HOLD_BACK,
                             VAL_CONTRIBUICAO,
                             VAL_BONUS,
                             VAL_FLOOR_PLAN,
                             REVENDA_PAGAMENTO, OPERACAO,
                             USUARIO, GRUPO, TRANSACAO,
                             REFCRUZADA, REVENDA_REFCRUZADA) 
                             VALUES
                             (:Empresa, :Revenda, 
                             :Titulo,:Duplicata,:Cliente, :Tipo, :NroPagamento, 
                             :TipoCobranca, :Departamento, null,
                             :Banco,:DataPagamento,:DataContabil,:ValTitulo, 
                             :ValAcrescimo, :ValDesconto, 
                             :ValMulta, :ValHoldBack, :ValContribuicao, 
                             :ValBonus, :ValFloorPlan, 
                             :iLcRevenda, :Operacao, :Usuario, :Grupo, :Transacao, :RefCruzada,
                             :RevendaIntegracao)";

                        // Payment and accounting dates are both the current moment, not the
                        // transfer's emission date.
                        var parametersFinTituloPagamento = InsertFinTitulo(pagamento, existeTitulo, refCruzada, TituloTransferencia.Titulo, TituloTransferencia.Duplicata,
                            TituloTransferencia.Revenda, Origem, TipoCobranca, Departamento, NroPagamento, DateTime.Now, DateTime.Now);

                        DbContext.Execute(sSqlFinTituloPagamento, parametersFinTituloPagamento, Conn);

                        // HistoricoString from this object replaces the user's history text in the
                        // outgoing bank entry below.
                        dados = new Historico
                        {
                            Empresa = Transferencia.Empresa,
                            RevendaPagamento = Transferencia.Revenda,
                            Titulo = TituloTransferencia.Titulo,
                            Duplicata = TituloTransferencia.Duplicata,
                            NomeCliente = new FinPagamentoStoneModulo().NomeCliente(TituloTransferencia.Cliente),
                            dLcVal = Transferencia.Valor,
                            Cliente = TituloTransferencia.Cliente
                        };

                    }
                }

                //Lançamento Tipo Crédito
                iRetorno = LancaBanco(Transferencia.DadosOrigem,
                    Transferencia.DadosDestino != null ? Transferencia.DadosDestino.Banco : Transferencia.DadosOrigem.Banco,
                    "P", iLcOperacao, iLcOperacaoTitulo, Transferencia.Empresa, Transferencia.Revenda,
                    Transferencia.Usuario, CalculoValFederais ? dados.HistoricoString : Transferencia.Historico,
                    Transferencia.Departamento, Transferencia.Valor, Transferencia.DataEmissao,
                    Transferencia.Compensacao, Conn);

                // The link is written only if LancaBanco actually inserted the bank FIN_TITULO row
                // (a cross reference other than -1) and a title was paid.
                if (iRetorno > -1 && CalculoValFederais)
                {
                    // The row ties the bank entry (TITULO = operation title number, DUPLICATA
                    // '00', TIPO 'BC') to the paid CP title. DesfazLancaBanco deletes it with the
                    // same key and NRO_LANCAMENTO 1.
                    string sSqlHist = @"insert into  FIN_HISTORICO_TITULO
                    (EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, NRO_LANCAMENTO, EMPRESA_HISTORICO, REVENDA_HISTORICO, TITULO_HISTORICO,
                    DUPLICATA_HISTORICO, CLIENTE_HISTORICO, TIPO_HISTORICO, VAL_TITULO)
                    VALUES
                    (:Empresa, :Revenda, :Lancamento, '00', :Cliente , 'BC', :HistoricoLancamento, :EmpresaHistorico, :RevendaPagamento,:Titulo,
                     :Duplicata, :ClienteTitulo, 'CP', :Valor)";

                    // The client comes from the same revenue lookup LancaBanco used for the origin
                    // row, so both rows share CLIENTE.
                    DbContext.Execute(sSqlHist, new { Empresa = Transferencia.Empresa,
                                                      Revenda = Transferencia.Revenda,
                                                      Lancamento = iLcOperacaoTitulo, 
                                                      Cliente = BuscaClienteRevenda(Transferencia.Empresa, Transferencia.Revenda,Conn), 
                                                      HistoricoLancamento = 1, 
                                                      EmpresaHistorico = dados.Empresa,
                                                      RevendaPagamento = dados.RevendaPagamento,
                                                      Titulo = (decimal) dados.Titulo, 
                                                      Duplicata = dados.Duplicata,
                                                      ClienteTitulo = dados.Cliente, 
                                                      Valor = Transferencia.Valor }, Conn);
                }

                //Verifica se é transferência entre bancos
                //Verifica se o destino é idêntico ao da origem, se não, realiza os lançamentos no destino.
                if (Transferencia.DadosDestino != null)
                {
                    // Within one company the incoming row points back to the origin operation.
                    // Across companies it points to the destination operation.
                    int pOperacao = iLcOperacao;
                    if (Transferencia.DadosDestino.Empresa != null
                        && Transferencia.DadosDestino.Empresa != Transferencia.Empresa)
                    {
                        // Example: origin company 1, destination company 2, so OPERACAO_TRANSF
                        // gets iLcOperacaoDestino instead of iLcOperacao.
                        pOperacao = iLcOperacaoDestino;
                    }

                    // Incoming side ("R"). It always uses the destination operation numbers and
                    // records the origin revenue and pOperacao in REVENDA_TRANSF and
                    // OPERACAO_TRANSF.
                    iRetornoDestino = LancaBanco(Transferencia.DadosDestino,
                        Transferencia.DadosOrigem.Banco,
                        "R", iLcOperacaoDestino, iLcOperacaoTituloDestino, 
                        Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa, 
                        Transferencia.DadosDestino.Revenda, 
                        Transferencia.Usuario, 
                        Transferencia.Historico, 
                        Transferencia.Departamento,
                        Transferencia.Valor, 
                        Transferencia.DataEmissao,
                        Transferencia.Compensacao, 
                        Conn,
                        Transferencia.DadosOrigem.Revenda, 
                        pOperacao);
                }

                // After this commit the bank rows are permanent. Any later undo relies on the
                // delete methods, not on rollback.
                Conn.Commit();
            }
            catch (Exception erro)
            {
                // A failing rollback is only logged, and the original error is still the one
                // reported.
                try
                {
                    Conn.Rollback();
                }
                catch (Exception errorollBack)
                {
                    // The log call is not awaited, so the rethrow below does not wait for it.
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                    {
                        Descricao = "Erro ao realizar rollback",
                        Empresa = Transferencia.Empresa,
                        Revenda = Transferencia.Revenda,
                        Processo = EnumListaProcessos.Financeiro,
                        Operacao = (int)EnumOperacoesSisLog.ConsultarApi,
                        Usuario = Transferencia.Usuario
                    }, errorollBack);
                }

                // The original exception is replaced by a status 500 BeltaroException that carries
                // only its message.
                throw new BeltaroException(erro.Message, null, 500);
            }

            // Accounting runs after the commit and outside Conn.
            if (bRetorno)
            {
                // Stays null until origin accounting returns. The catch below uses that to decide
                // whether a reversal ("E") is needed.
                ContabilidadeResponse retorno = null;
                try
                {
                    // Origin accounting uses the transfer company and the origin branch, within
                    // one company and across companies alike.
                    retorno = new ContabilidadeModulo().LancaContabilidade(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, Transferencia.Usuario,
                    iLcOperacao, iLcOperacao, "T", "", 0, "", iRetorno, "", 0);

                    // Only reached when a title payment was recorded in the committed transaction.
                    if (CalculoValFederais)
                    {
                        // Marks the paid title with ENVIADO 2 and STATUS 'PT'. No transaction is
                        // passed, so this runs on its own after the commit.
                        string sSqlUpdate = @"UPDATE FIN_TITULO SET ENVIADO = 2, STATUS = 'PT' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo
                        AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente AND TIPO = 'CP'";

                        this.DbContext.Execute(sSqlUpdate, 
                            new { 
                                Empresa = Transferencia.Empresa, 
                                Revenda = Transferencia.Revenda, 
                                Titulo = TituloTransferencia.Titulo, 
                                Duplicata = TituloTransferencia.Duplicata, 
                                Cliente = TituloTransferencia.Cliente 
                            });
                    }

                   
                }
                catch(Exception)
                {
                    // Origin accounting that was already posted is reversed before the rows go.
                    if (retorno != null)
                    {
                        // If the reversal fails it is only logged, and the bank and payment rows
                        // are still deleted below.
                        try
                        {
                            new ContabilidadeModulo().LancaContabilidade(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, Transferencia.Usuario,
                            iLcOperacao, iLcOperacaoTitulo, "E", "", 0, "", iRetorno, "", 0);
                        }
                        catch (Exception exx)
                        {
                            // The log call is not awaited; the cleanup below continues at once.
                            SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                            {
                                Descricao = "Erro ao cancelar lançamentos.",
                                Empresa = Transferencia.Empresa,
                                Revenda = Transferencia.DadosOrigem.Revenda,
                                Operacao = (int)EnumOperacoesSisLog.ConsultarApi,
                                Processo = EnumListaProcessos.Financeiro,
                                Usuario = Transferencia.Usuario
                            }, exx);
                        }
                    }
                    //Desfaz lançamento bancário 
                    DesfazLancaBanco(iLcOperacao, Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, CalculoValFederais ? iLcOperacaoTitulo : -1);
                    // Within one company the incoming row is already removed by the call above.
                    // Its OPERACAO_TRANSF and REVENDA_TRANSF point to the origin operation and
                    // revenue. Example: origin revenue 1, operation 50, so the incoming row holds
                    // 1/50 and the REVENDA_TRANSF delete finds it.
                    if (Transferencia.DadosDestino != null
                        && Transferencia.DadosDestino.Empresa != null
                        && Transferencia.DadosDestino.Empresa != Transferencia.Empresa)
                    {
                        DesfazLancaBanco(iLcOperacaoDestino, Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa, Transferencia.DadosDestino.Revenda);
                    }
                    // Removes the payment inserted under Origem and NroPagamento.
                    // DesfazFinTituloPagamento skips this when Origem is still -1.
                    if (CalculoValFederais)
                    {
                        DesfazFinTituloPagamento(TituloTransferencia, Origem, NroPagamento);
                    }
                    // Rethrows the original exception unchanged after cleanup.
                    throw;
                }

                // Destination accounting is posted only across companies. retorno.LctoOrigem links
                // it to the origin posting made above.
                try
                {
                    if (Transferencia.DadosDestino != null
                        && Transferencia.DadosDestino.Empresa != null
                        && Transferencia.DadosDestino.Empresa != Transferencia.Empresa)
                    {
                        //Realiza o lançamento em contabilidade destino.
                        new ContabilidadeModulo().LancaContabilidade(Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa,
                            Transferencia.DadosDestino.Revenda, Transferencia.Usuario,
                            iLcOperacaoDestino, iLcOperacaoDestino, "T", "", 0,
                            "", iRetornoDestino, "", retorno.LctoOrigem);
                    }
                }
                catch (Exception ex) 
                {
                    // Both postings are reversed before the rows are deleted. If the destination
                    // reversal is reached after a failed destination post, it may hit an entry
                    // that was never made; any error is logged.
                    try
                    {
                        new ContabilidadeModulo().LancaContabilidade(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, Transferencia.Usuario,
                        iLcOperacao, iLcOperacaoTitulo, "E", "", 0, "", iRetorno, "", 0);

                        if (Transferencia.DadosDestino != null
                            && Transferencia.DadosDestino.Empresa != null
                            && Transferencia.DadosDestino.Empresa != Transferencia.Empresa)
                        {
                            //Realiza o lançamento em contabilidade destino.
                            new ContabilidadeModulo().LancaContabilidade(Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa,
                                Transferencia.DadosDestino.Revenda, Transferencia.Usuario,
                                iLcOperacaoDestino, iLcOperacaoTituloDestino, "E", "", 0,
                                "", iRetornoDestino, "", 0);
                        }
                    }
                    catch(Exception exx)
                    {
                        // The log call is not awaited, so the finally block goes ahead straight
                        // away.
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                        {
                            Descricao = "Erro ao cancelar lançamentos.",
                            Empresa = Transferencia.Empresa,
                            Revenda = Transferencia.DadosOrigem.Revenda,
                            Operacao = (int)EnumOperacoesSisLog.ConsultarApi,
                            Processo = EnumListaProcessos.Financeiro,
                            Usuario = Transferencia.Usuario
                        }, exx);
                    }
                    finally
                    {
                        //Desfaz lançamento bancário 
                        DesfazLancaBanco(iLcOperacao, Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, CalculoValFederais ? iLcOperacaoTitulo : -1);
                        // Same undo order as the earlier catch, except the payment is removed
                        // before the destination bank entry.
                        if (CalculoValFederais)
                        {
                            DesfazFinTituloPagamento(TituloTransferencia, Origem, NroPagamento);
                        }
                        if (Transferencia.DadosDestino != null
                            && Transferencia.DadosDestino.Empresa != null
                            && Transferencia.DadosDestino.Empresa != Transferencia.Empresa)
                        {
                            DesfazLancaBanco(iLcOperacaoDestino, Transferencia.DadosDestino.Empresa ?? Transferencia.Empresa, Transferencia.DadosDestino.Revenda);
                        }
                        // Rethrows the destination accounting error with its original stack trace,
                        // after all cleanup in this finally block.
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                }
            }
            // The boolean is returned boxed as object; callers get true after a successful run.
            return bRetorno;
        }

        /// <summary>
        /// Verfica se o banco está ativo.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Banco"></param>
        /// <returns></returns>
        public string VerificaBancoAtivo(int Empresa, int Revenda, int Banco)
        {
            // Returns the BANCO_ATIVO flag or null when the bank row is missing; ValidaDados
            // treats null or empty as acceptable.
            string sSql = @"SELECT BANCO_ATIVO FROM FIN_BANCO
                            WHERE BANCO = :Banco
                            AND EMPRESA = :Empresa
                            AND REVENDA = :Revenda";

            return this.DbContext.ObterScalar<string>(sSql, new { Empresa, Revenda, Banco });
        }

        /// <summary>
        /// Verifica a data de lançamento com a data global bancária
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Banco"></param>
        /// <param name="Usuario"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool BancoAbertoLancamento(int Empresa, int Revenda, int Banco, int Usuario, DateTime Data)
        {
            bool bRetorno;

            string sSql = @"SELECT DTA_ENCERRAMENTO FROM FIN_BANCO
                            WHERE  BANCO = :Banco
                            AND EMPRESA = :Empresa
                            AND REVENDA = :Revenda";

            // A null closing date means the bank has never been closed, so any posting date is
            // accepted.
            DateTime? DtaEncerramento = this.DbContext.ObterScalar<DateTime?>(sSql, new { Empresa, Revenda, Banco });

            if (!DtaEncerramento.HasValue)
            {
                bRetorno = true;
            }
            else
            {
                // The comparison is strict and includes the time. With closing on day D at
                // midnight, a posting at D midnight is refused, while one later that day or on D+1
                // passes.
                bRetorno = Data > DtaEncerramento.Value;

                // A user with permission 291 may post on or before the closing date. The check
                // runs only when there is a closing date.
                if (new FuncoesGerais().PermissaoFuncao(Usuario, 291) && !bRetorno)
                {
                    bRetorno = true;
                }
            }

            return bRetorno;
        }

        /// <summary>
        /// Realiza o lançamento das transferências bancárias
        /// </summary>
        /// <param name="dados"></param>
        /// <param name="banco"></param>
        /// <param name="PagarReceber"></param>
        /// <param name="Operacao"></param>
        /// <param name="OperacaoTitulo"></param>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Usuario"></param>
        /// <param name="HistoricoTitulo"></param>
        /// <param name="Departamento"></param>
        /// <param name="Valor"></param>
        /// <param name="DataEmissao"></param>
        /// <param name="Compensacao"></param>
        /// <param name="Transacao"></param>
        /// <param name="RevendaTransf"></param>
        /// <param name="OperacaoTransf"></param>
        /// <returns></returns>
        public long LancaBanco(Dados dados, int banco, string PagarReceber, int Operacao, int OperacaoTitulo, int Empresa, int Revenda,
            int Usuario, string HistoricoTitulo, int Departamento, decimal Valor, DateTime DataEmissao, DateTime? Compensacao, IDbTransaction Transacao, int RevendaTransf = -1, int OperacaoTransf = -1)
        {
            // -1 is bound for the bank and origin when the input has no positive value for them.
            int iCaixa = -1;
            int iOrigem = -1;

            if (Compensacao != null)
            {
                // Only the date part of the clearing date is kept, so it is stored without time.
                Compensacao = ((DateTime)Compensacao).Date;
            }
            string sSql;

            // The client is looked up by the Revenda argument, while the rows below are written
            // under dados.Revenda; the origin call passes the transfer's revenue here.
            int iCliente = BuscaClienteRevenda(Empresa, Revenda, Transacao);
            
            // A GER_OPERACAO row is written even when no FIN_TITULO row follows; DesfazLancaBanco
            // deletes it by the same company, revenue and operation.
            sSql = @"INSERT INTO GER_OPERACAO 
                            (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO)
                            VALUES
                            (:Empresa, :Revenda, :Operacao, :DtaOperacao, :DesOperacao, :Usuario)";

            this.DbContext.Execute(sSql, new { Empresa = Empresa, Revenda = dados.Revenda, Operacao = Operacao, DtaOperacao = DateTime.Now.Date, DesOperacao = "Operacao Financeira", Usuario = Usuario }, Transacao);

            if (dados.Banco > 0)
            {
                iCaixa = dados.Banco;
            }

            if (dados.Origem > 0)
            {
                iOrigem = dados.Origem;
            }


            //Pega Referencia Cruzada
            ContabilidadeModulo contabilidade = new ContabilidadeModulo();
            // Cross reference for a bank entry ("BC"/"LC") with the pay/receive flag. -1 means
            // none was found, and then no bank title row is written.
            var refCruzada = contabilidade.BuscaCruzada(Empresa, dados.Revenda, -1, dados.Banco, dados.Origem, "BC", "LC", "S", PagarReceber, Usuario);

            if (refCruzada.refCruzada != -1)
            {
                string HistoricoNew;

                // Example: history text "X", bank 7 and user text "Y" give "X 7 . Y". Code 22 is
                // used for "P" and 23 for any other flag.
                if (PagarReceber == "P")
                {
                    HistoricoNew = HistComplementar(22, Transacao) + " " + banco + " . " + HistoricoTitulo;
                }
                else
                {
                    HistoricoNew = HistComplementar(23, Transacao) + " " + banco + " . " + HistoricoTitulo;
                }

                #region 

                // The column list and values list are built in step. Each optional column added
                // here needs its value added at the matching place below.
                sSql = @"INSERT INTO FIN_TITULO
                            (EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, TIPO_COBRANCA, DEPARTAMENTO, CAIXA, BANCO, USUARIO
                             , OPERACAO, ORIGEM, GRUPO, TRANSACAO, DTA_EMISSAO, DTA_VENCIMENTO, DTA_CONTABIL, ";

                // The clearing date goes into DTA_CANCELAMENTO only when one was given; otherwise
                // the column is left out.
                if (Compensacao != null)
                {
                    sSql += "DTA_CANCELAMENTO,";
                }

                sSql += @"HISTORICO, VAL_TITULO, PAGAR_RECEBER, AUTORIZACAO, STATUS, IMPRESSAO, ENVIADO, REVENDA_TRANSF, OPERACAO_TRANSF,
                            REFCRUZADA, REVENDA_REFCRUZADA)
                            VALUES
                            (:Empresa, :Revenda, :OperacaoTitulo, '00', :Cliente ,'BC', 'S', :Departamento, NULL, :Banco, :Usuario, :Operacao
                            , :Origem, :Grupo, :Transacao, :DataEmissao, :DataVencimento, :DataContabil, ";

                if (Compensacao != null)
                {
                    sSql += " :Compensacao, ";
                }

                // The constant values fill AUTORIZACAO 'S', STATUS 'PT', IMPRESSAO 'S' and ENVIADO
                // '0', in that order.
                sSql += @":Historico, :Valor, :PagarReceber, 'S', 'PT', 'S', '0', ";

                // The -1 defaults become SQL NULL. Only the destination call passes real values,
                // which DesfazLancaBanco later matches on.
                if (RevendaTransf != -1)
                {
                    sSql += ":RevendaTransf, ";
                }
                else
                {
                    sSql += "Null,";
                }

                if (OperacaoTransf != -1)
                {
                    sSql += ":OperacaoTransf,";
                }
                else
                {
                    sSql += "Null, ";
                }

                sSql += ":refCruzada, :RevendaIntegracao)";

                // Properties the SQL does not name (Compensacao, RevendaTransf, OperacaoTransf)
                // are still present in the object. The dates all take the emission day with no
                // time part.
                DbContext.Execute(sSql, new
                {
                    Empresa = Empresa,
                    Revenda = dados.Revenda,
                    OperacaoTitulo = OperacaoTitulo,
                    Cliente = iCliente,
                    Departamento = Departamento,
                    Banco = iCaixa,
                    Usuario = Usuario,
                    Operacao = Operacao,
                    Origem = iOrigem,
                    Grupo = dados.Grupo,
                    Transacao = dados.Transacao,
                    DataEmissao = DataEmissao.Date,
                    DataVencimento = DataEmissao.Date,
                    DataContabil = DataEmissao.Date,
                    Historico = HistoricoNew,
                    Valor = Valor,
                    Compensacao = Compensacao,
                    PagarReceber = PagarReceber,
                    RevendaTransf = RevendaTransf,
                    OperacaoTransf = OperacaoTransf,
                    refCruzada = refCruzada.refCruzada,
                    revendaIntegracao = refCruzada.revendaIntegracao
                }, Transacao);

                #endregion
                // The caller treats any value other than -1 as proof that the bank title row
                // exists.
                return refCruzada.refCruzada;
            }

            return -1;
        }


        /// <summary>
        /// Monta os parâmetros do pagamento do título
        /// </summary>
        /// <param name="processaPagamento"></param>
        /// <param name="existeTitulo"></param>
        /// <param name="refCruzada"></param>
        /// <param name="Titulo"></param>
        /// <param name="Duplicata"></param>
        /// <param name="iLcRevenda"></param>
        /// <param name="Operacao"></param>
        /// <param name="sLcCobranca"></param>
        /// <param name="Departamento"></param>
        /// <param name="NroPagamento"></param>
        /// <param name="DataPagamento"></param>
        /// <param name="DataContabil"></param>
        /// <returns></returns>
        private object InsertFinTitulo(ProcessaPagamentoRequest processaPagamento,
            ExisteTituloResult existeTitulo,
            BuscaRefCruzadaResponse refCruzada,
            float Titulo,
            string Duplicata,
            int iLcRevenda,
            int Operacao,
            string sLcCobranca,
            string Departamento,
            int NroPagamento,
            DateTime DataPagamento,
            DateTime DataContabil)
        {
            // ValTitulo comes from the title check, not from the transfer amount. Surcharge,
            // discount and fine are always zero. Operacao is the caller's Origem, which
            // DesfazFinTituloPagamento matches on.
            return new
            {
                Empresa = processaPagamento.Empresa,
                Revenda = processaPagamento.Revenda,
                Titulo = Titulo,
                Duplicata = Duplicata,
                Cliente = existeTitulo.Cliente,
                Tipo = "CP",
                NroPagamento = NroPagamento,
                TipoCobranca = sLcCobranca,
                Departamento = Departamento,
                Banco = processaPagamento.Banco,
                DataPagamento = DataPagamento,
                DataContabil = DataContabil,
                ValTitulo = existeTitulo.ValPagamento,
                ValAcrescimo = 0.0,
                ValDesconto = 0.0,
                ValMulta = 0.0,
                ValHoldBack = existeTitulo.ValHoldBack,
                ValContribuicao = existeTitulo.ValContribuicao,
                ValBonus = existeTitulo.ValBonus,
                ValFloorPlan = existeTitulo.ValFloorPlan,
                iLcRevenda = iLcRevenda,
                Operacao = Operacao,
                Usuario = processaPagamento.Usuario,
                Grupo = processaPagamento.Grupo,
                Transacao = processaPagamento.Transacao,
                RefCruzada = refCruzada.refCruzada,
                RevendaIntegracao = refCruzada.revendaIntegracao
            };
        }

        private string HistComplementar(int Historico, IDbTransaction Transacao)
        {
            string sSql = @"SELECT DESCRICAO FROM 
                            CTB_HISTORICO_COMPLEMENTAR
                            WHERE HISTORICO_COMPLEMENTAR = :Historico";

            // A missing history text becomes an empty string, so LancaBanco's text then starts
            // with a space.
            string sTexto = this.DbContext.ObterScalar<string>(sSql, new { Historico }, Transacao);

            if (sTexto == null)
            {
                sTexto = "";
            }

            return sTexto;
        }

        private int BuscaClienteRevenda(int Empresa, int Revenda, IDbTransaction Transacao)
        {
            string sSql = @"SELECT CLIENTE FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            // Returns the client number tied to the company and revenue; LancaBanco and
            // DesfazLancaBanco both key FIN_TITULO rows on it.
            return DbContext.ExecuteScalar<int>(sSql, new { Empresa, Revenda }, Transacao);
        }

        /// <summary>
        /// Desfaz uma transferência de filial
        /// </summary>
        /// <param name="Operacao"></param>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        public void DesfazLancaBanco(int Operacao, int Empresa, int Revenda, int OperacaoTituloOrigem = -1)
        {
            // Runs in its own transaction, because it is called after the main transfer
            // transaction has already committed.
            var Transacao = DbContext.BeginTrasaction();

            // The lookup is outside the try block, so an error here reaches the caller instead of
            // being logged.
            var Cliente = BuscaClienteRevenda(Empresa, Revenda, Transacao);

            try
            {
                string sSql = @"DELETE FROM FIN_HISTORICO_TITULO 
                    WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND DUPLICATA = :Duplicata
                        AND TITULO = :Lancamento
                        AND CLIENTE = :Cliente
                        AND TIPO = 'BC'
                        AND NRO_LANCAMENTO = :NroLancamento";
                // The history link exists only for title payments, so the delete runs only when a
                // title operation number is given.
                if (OperacaoTituloOrigem > -1)
                {
                    DbContext.Execute(sSql, new
                    {
                        Empresa,
                        Revenda,
                        Cliente,
                        Duplicata = "00",
                        Lancamento = OperacaoTituloOrigem,
                        NroLancamento = 1
                    }, Transacao);
                }

                // Deletes the bank entries written under this operation in that revenue.
                sSql = @"DELETE FROM FIN_TITULO 
                             WHERE 
                             EMPRESA = :Empresa AND REVENDA = :Revenda AND OPERACAO = :Operacao";
                DbContext.Execute(sSql, new { Empresa, Revenda, Operacao }, Transacao);

                // Also deletes incoming rows in the same company that reference this operation
                // through REVENDA_TRANSF and OPERACAO_TRANSF.
                sSql = @"DELETE FROM FIN_TITULO 
                             WHERE 
                             EMPRESA = :Empresa AND REVENDA_TRANSF = :Revenda AND OPERACAO_TRANSF = :Operacao";
                DbContext.Execute(sSql, new { Empresa, Revenda, Operacao }, Transacao);

                // The operation row is deleted last, after every title row that refers to it.
                sSql = @"DELETE FROM GER_OPERACAO
                         WHERE 
                         EMPRESA = :Empresa AND REVENDA = :Revenda AND OPERACAO = :Operacao";
                DbContext.Execute(sSql, new { Empresa, Revenda, Operacao }, Transacao);


                Transacao.Commit();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so ExecutaTransferencia's cleanup keeps
                // going and reports its own error.
                try
                {
                    Transacao.Rollback();
                }
                catch (Exception errorollBack)
                {
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                    {
                        Descricao = "Erro ao realizar rollback",
                        Empresa = Empresa,
                        Revenda = Revenda,
                        Processo = EnumListaProcessos.Financeiro,
                        Operacao = (int)EnumOperacoesSisLog.ConsultarApi
                    }, errorollBack);
                }
               
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Descricao = "Erro ao desfazer lancamento de Banco",
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Operacao = (int)EnumOperacoesSisLog.ConsultarApi,
                    Processo = EnumListaProcessos.Financeiro
                }, ex);
            }
        }

        public void DesfazFinTituloPagamento(FinTituloChaveModel TituloTransferencia, int Operacao, int NroPagamento)
        {
            var sSql = @"DELETE FROM FIN_TITULO_PAGAMENTO
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TITULO = :Titulo
                                AND DUPLICATA = :Duplicata
                                AND TIPO = :Tipo
                                AND CLIENTE = :Cliente
                                AND NRO_PAGAMENTO = :NroPagamento
                                AND OPERACAO = :Operacao";


            // -1 means GeraOperacaoFinanceira never ran, so there is no payment to delete.
            if (Operacao > -1)
            {
                // No transaction is passed; the delete runs on its own. The key includes Tipo and
                // Cliente from the title model.
                this.DbContext.Execute(sSql, new
                {
                    Empresa = TituloTransferencia.Empresa,
                    Revenda = TituloTransferencia.Revenda,
                    Titulo = TituloTransferencia.Titulo,
                    Duplicata = TituloTransferencia.Duplicata,
                    Tipo = TituloTransferencia.Tipo,
                    Cliente = TituloTransferencia.Cliente,
                    NroPagamento = NroPagamento,
                    Operacao = Operacao
                });
            }
        }

        /// <summary>
        /// Valida os dados de uma transferencia antes de executar
        /// </summary>
        /// <param name="Transferencia"></param>
        /// <param name="StoneBanking"></param>
        public void ValidaDados(FinTransferenciaModel Transferencia, bool StoneBanking = false)
        {
            #region Valida Dados Saída Transferência

            // The origin checks run in this order, and each failure throws with status 412
            // (PreconditionFailed's underlying value).
            if (Transferencia.DadosOrigem.Revenda <= 0)
            {
                throw new BeltaroException("[Erro 2536] É necessário informar a Revenda para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            //Valida se o banco estiver ativo
            string BancoAtivo = VerificaBancoAtivo(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, Transferencia.DadosOrigem.Banco);
            // Only a non-empty flag other than "S" is rejected; a missing bank row passes this
            // check.
            if (!string.IsNullOrEmpty(BancoAtivo) && !BancoAtivo.Equals("S"))
            {
                throw new BeltaroException("[Erro 2190] É necessário informar um banco que esteja ativo para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (Transferencia.DadosOrigem.Origem <= 0)
            {
                throw new BeltaroException("[Erro 2182] É necessário informar a origem para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (Transferencia.DadosOrigem.Transacao <= 0)
            {
                throw new BeltaroException("[Erro 2192] É necessário informar a transação para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (Transferencia.DadosOrigem.Grupo <= 0)
            {
                throw new BeltaroException("[Erro 2194] É necessário informar o grupo para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (string.IsNullOrEmpty(Transferencia.Departamento.ToString()))
            {
                throw new BeltaroException("[Erro 2183] É necessário informar o departamento.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (string.IsNullOrEmpty(Transferencia.Historico))
            {
                throw new BeltaroException("Histórico inválido.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            // A default DateTime has 0 ticks, so an unset emission date fails here.
            if (Transferencia.DataEmissao.Ticks <= 0)
            {
                throw new BeltaroException("Data do lançamento inválida.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            // Both values include time of day. A clearing date earlier that same day than the
            // emission time is rejected.
            if (Transferencia.Compensacao != null && Transferencia.Compensacao < Transferencia.DataEmissao)
            {
                throw new BeltaroException("Data de compensação menor que a data de lançamento.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (Transferencia.Valor <= 0)
            {
                throw new BeltaroException("[Erro 2186] É necessário informar o saldo a transferir.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }

            if (!BancoAbertoLancamento(Transferencia.Empresa, Transferencia.DadosOrigem.Revenda, Transferencia.DadosOrigem.Banco, Transferencia.Usuario, Transferencia.DataEmissao))
            {
                throw new BeltaroException($"[Erro 2514] Data do lançamento bancário já encerrado para o banco [{Transferencia.DadosOrigem.Banco}].", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
            }
            #endregion

            //Se o banco destino for diferente de null ou o lançamento não for StoneBanking
            //Realiza as validações do banco destino
            if (Transferencia.DadosDestino != null || !StoneBanking)
            {

                #region Valida Dados Entrada Transferência

                if (Transferencia.DadosDestino.Revenda <= 0)
                {
                    throw new BeltaroException("[Erro 2536] É necessário informar a Revenda para a saída da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                //Valida se o banco estiver ativo
                BancoAtivo = VerificaBancoAtivo(Transferencia.Empresa, Transferencia.DadosDestino.Revenda, Transferencia.DadosDestino.Banco);
                if (!string.IsNullOrEmpty(BancoAtivo) && !BancoAtivo.Equals("S"))
                {
                    throw new BeltaroException("[Erro 2191] É necessário informar um banco que esteja ativo banco para a entrada da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                if (Transferencia.DadosDestino.Origem <= 0)
                {
                    throw new BeltaroException("[Erro 2180] É necessário informar a origem para a entrada da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                if (Transferencia.DadosDestino.Transacao <= 0)
                {
                    throw new BeltaroException("[Erro 2193] É necessário informar a transação para a entrada da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                if (Transferencia.DadosDestino.Grupo <= 0)
                {
                    throw new BeltaroException("[Erro 2195] É necessário informar o grupo para a entrada da transferência.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                // Origin and destination are the same account only when bank, company and revenue
                // all match. Any difference lets the transfer through.
                if (Transferencia.DadosOrigem.Banco == Transferencia.DadosDestino.Banco
                    && Transferencia.DadosOrigem.Empresa == Transferencia.DadosDestino.Empresa
                    && Transferencia.DadosOrigem.Revenda == Transferencia.DadosDestino.Revenda)
                {
                    throw new BeltaroException("Banco origem deve ser diferente do banco destino", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                if (!BancoAbertoLancamento(Transferencia.Empresa, Transferencia.DadosDestino.Revenda, Transferencia.DadosDestino.Banco, Transferencia.Usuario, Transferencia.DataEmissao))
                {
                    throw new BeltaroException($"[Erro 2514] Data do lançamento bancário já encerrado para o banco [{Transferencia.DadosDestino.Banco}].", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }

                // The journal check uses the transfer's company and revenue and runs only in this
                // destination block.
                if (!VerificaDataLivroDiario(Transferencia.DataEmissao, Transferencia.Empresa, Transferencia.Revenda))
                {
                    throw new BeltaroException("[Erro 2199] Livro Diário definitivo da contabilidade já emitido.", null, System.Net.HttpStatusCode.PreconditionFailed.GetHashCode());
                }
                #endregion

            }
        }

        /// <summary>
        /// Verifica se a data de lançamento da baixa é maior que a data do livro diário definitivo da contabilidade
        /// Se for, permite o lançamento
        /// </summary>
        /// <param name="DataEmissao"></param>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <returns></returns>
        public bool VerificaDataLivroDiario(DateTime DataEmissao, int Empresa, int Revenda)
        {
            string sSql = $@"SELECT DTA_LIVRO_DIARIO FROM FAT_NUMERACAO_LIVROS
                                WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda ";

            DateTime? RetornoDB = this.DbContext.ObterScalar<DateTime?>(sSql, new { Empresa, Revenda });

            // With no recorded journal date, posting is allowed.
            if (RetornoDB == null)
            {
                return true;
            }

            // Strictly after: a posting dated exactly on the journal date is refused.
            if (DataEmissao > RetornoDB.Value)
            {
                return true;
            }

            return false;
        }

        public DadosClienteResult BuscaDadosCliente(int Cliente)
        {
            // Tipo is 'CPF' only for FISJUR 'F'; any other value gives 'CNPJ'. Documento uses the
            // company number for 'J' and the personal number otherwise.
            string SQL = @"SELECT 
                                CASE WHEN FC.FISJUR = 'F' THEN 'CPF' ELSE 'CNPJ' END Tipo, 
                                FC.NOME Nome,
                                CASE 
                                    WHEN FC.FISJUR = 'J' THEN";

            // Each dialect has its own left-pad syntax. Example: personal number 1234 becomes
            // "00000001234" (11 digits), and company numbers are padded to 14.
            if (this.DbContext.IsSqlServer())
            {
                SQL += @"            RIGHT(replicate('0', 14) + CAST (FPJ.CGC AS VARCHAR(14)), 14)                ELSE RIGHT(replicate('0', 11) + CAST (FPF.CPF AS VARCHAR(11)), 11)";
            }
            else
            {
                SQL += @"            LPAD(CAST (FPJ.CGC AS VARCHAR(14)), 14, '0')                ELSE LPAD(CAST (FPF.CPF AS VARCHAR(11)), 11, '0')";
            }
            SQL += @"           END Documento
                            FROM 
                                FAT_CLIENTE FC 
                            LEFT JOIN FAT_PESSOA_FISICA FPF ON 
                                FPF.CLIENTE = FC.CLIENTE
                            LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON 
                                FPJ.CLIENTE = FC.CLIENTE
                           WHERE 
                                FC.CLIENTE = :Cliente";

            // The row is mapped to DadosClienteResult through the Tipo, Nome and Documento
            // aliases.
            return this.DbContext.QueryFirst<DadosClienteResult>(SQL, new { Cliente });
        }

        public int BuscaProximoNumeroPagamento(int Empresa, int Revenda, float Titulo, int Cliente, string Duplicata, IDbTransaction Transacao)
        {
            var sSql = @"select max(nro_pagamento) from fin_titulo_pagamento
                           where empresa = :Empresa
                           and revenda = :Revenda
                           and titulo = :Titulo
                           and duplicata = :Duplicata
                           and cliente = :Cliente
                           and tipo = 'CP'";

            // Runs inside the caller's transaction, so the numbering sees the caller's uncommitted
            // rows.
            int? NroPag = this.DbContext.ObterScalar<int?>(sSql, new { Empresa, Revenda, Titulo, Duplicata, Cliente }, Transacao);

            // Next number is the highest plus one. Example: existing payments 1 and 2 give 3, and
            // a title with no payments gives 1.
            return (NroPag ?? 0) + 1;
        }

    }
}

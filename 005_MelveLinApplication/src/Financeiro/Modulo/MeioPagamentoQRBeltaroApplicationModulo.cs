/*
 * Records QR payments for an attendance in FAT_PAGTO_QRLINX_CAPA and FAT_PAGTO_QRLINX_ITEM,
 * creates and cancels them through the payment object that BuscaMeioPagamento returns, and polls
 * their status. When a poll finds an item paid, ConsultaPagamentoOnline calls back into
 * ConsultaPagamentoQRBeltaro, which turns each successful item into a GER_OPERACAO operation, an
 * advance titulo, accounting entries and OFI_FORMA_PAGAMENTO rows. A second flow, entered through
 * BuscaPagamentoPayHub, reads payment links kept in FAT_PAYHUB_CAPA and FAT_PAYHUB_ENVIO, queries
 * the UtilizaPayHub or UtilizaPagarme side for each order, logs each outcome and collects messages
 * in an ExceptionList. Both flows report to the user by throwing BeltaroException with status
 * AlreadyReported and a dialog model, so a caller receives that exception even after a successful
 * run.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// Every query in the class goes through the DbContext inherited from BaseModulo and binds
    /// values by name with the colon prefix. Only two places depend on the database dialect: the
    /// inlined inclusion date in CriaPagamentoOnlineItem and the ID_RETORNO sorting in
    /// RotinaObterNumberList.
    /// </summary>
    public class MeioPagamentoQRBeltaroApplicationModulo : BaseModulo
    {
        /// <summary>
        /// There are two ways to build the module. The second hands a given IMelveLinDbContext to
        /// the BaseModulo constructor; the first relies on whatever BaseModulo does without one.
        /// </summary>
        public MeioPagamentoQRBeltaroApplicationModulo() { }
        public MeioPagamentoQRBeltaroApplicationModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Shared column list for item reads, aliased to PagamentoQRBeltaroItem property names. It
        /// has no FROM, so callers append optional columns such as SOLICITACOES_OS and then their
        /// own FROM and WHERE. It omits QR_LINK, so items read through it carry no QRLink, unlike
        /// the items from BuscaPagamentoQRBeltaroItens.
        /// </summary>
        private readonly string SelectFatPgtoQrBeltaroItem = @"SELECT POI.EMPRESA AS Empresa, 
                                                                   POI.REVENDA AS Revenda,
                                                                   POI.CONTATO AS Contato,
                                                                   POI.TIPO AS Tipo,
                                                                   POI.SUBTIPO AS Subtipo,
                                                                   POI.SEQUENCIA AS Sequencia, 
                                                                   POI.VALOR AS Valor,
                                                                   POI.PARCELAS AS Parcelas,
                                                                   POI.OPERACAO AS Operacao, 
                                                                   POI.IDENTIFICADOR AS Identificador,
                                                                   POI.ID_TRANSACAO AS IdTransacao,
                                                                   POI.POS_ID AS PosId, 
                                                                   POI.QR_CODE as QRCode, 
                                                                   POI.METODO_PAGAMENTO AS MetodoPagamento,
                                                                   POI.URL_PAGAMENTO AS UrlPagamento,
                                                                   POI.COMPROVANTE AS Comprovante,
                                                                   POI.STATUS AS Status,
                                                                   POI.TIPO_SERVICO_OS AS TipoServicoOS,
                                                                   POI.DTA_INCLUSAO AS DtaInclusao,
                                                                   POI.USUARIO AS Usuario ";

        /// <summary>
        /// Lists every capa of an empresa and revenda, one per contato, straight from
        /// FAT_PAGTO_QRLINX_CAPA without touching the items.
        /// </summary>
        public List<PagamentoQRBeltaroCapa> GetPagamentosQRBeltaroCapa(int Empresa, int Revenda)
        {
            var query = @"SELECT EMPRESA AS Empresa, REVENDA AS Revenda, CONTATO AS Contato, CLIENTE AS Cliente, TIPO_ATENDIMENTO AS TipoAtendimento FROM FAT_PAGTO_QRLINX_CAPA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";

            return DbContext.Query<PagamentoQRBeltaroCapa>(query, new { Empresa, Revenda });
        }

        /// <summary>
        /// Entry point for saving one QR item. PosId is required and checked first. An item that
        /// already has an Identificador is treated as already created: it only gets a success text
        /// back and nothing is written. Only items without an Identificador reach CriaPagamento,
        /// which obtains one from the provider.
        /// </summary>
        public string CriaPagamentoQRBeltaro(PagamentoQRBeltaroModel pagamento)
        {
            if (string.IsNullOrEmpty(pagamento.Item.PosId))
                throw new BeltaroException("O campo PDV é obrigatório.", null, System.Net.HttpStatusCode.PreconditionFailed);

            if (!string.IsNullOrEmpty(pagamento.Item.Identificador))
                return "Item salvo com sucesso.";


            CriaPagamento(pagamento);
            return "Pagamento criado com sucesso.";
        }

        /// <summary>
        /// Inserts the capa row keyed by empresa, revenda and contato. CriaPagamento checks
        /// ExistePagamento before calling it, so each key gets one capa.
        /// </summary>
        public void CriaPagamentoQRBeltaroCapa(PagamentoQRBeltaroCapa Capa, DbTransaction transaction = null)
        {
            var query = @"INSERT INTO FAT_PAGTO_QRLINX_CAPA (EMPRESA, REVENDA, CONTATO, CLIENTE, TIPO_ATENDIMENTO) VALUES(:Empresa, :Revenda, :Contato, :Cliente, :TipoAtendimento)";

            DbContext.Execute(query, Capa, transaction);
        }

        /// <summary>
        /// Keeps two screens from creating items for the same attendance: the incoming sequence
        /// must be strictly greater than the highest stored item sequence. Example: with items 1 to
        /// 3 stored, ValorAtual 4 passes and 3 fails. With no items the maximum is 0 through
        /// COALESCE, so ValorAtual 0 is always rejected; that is the default here and what a null
        /// Sequencia becomes in CriaPagamento.
        /// </summary>
        public bool VerificaSequencia(PagamentoQRBeltaroCapa Capa, int ValorAtual = 0, IDbTransaction T = null)
        {
            var query = @"SELECT 
                            COALESCE(MAX(POI.SEQUENCIA), 0) 
                           FROM FAT_PAGTO_QRLINX_CAPA POC 
                            INNER JOIN FAT_PAGTO_QRLINX_ITEM POI ON
                                (POC.EMPRESA = POI.EMPRESA
                                AND POC.REVENDA = POI.REVENDA
                                AND POC.CONTATO = POI.CONTATO)
                           WHERE 
                            POC.EMPRESA = :Empresa
                            AND POC.REVENDA = :Revenda 
                            AND POC.CONTATO = :Contato";

            int ValorMax = DbContext.ExecuteScalar<int>(query, new { Capa.Empresa, Capa.Revenda, Capa.Contato }, T, null, null, false);

            return ValorAtual > ValorMax;
        }

        /// <summary>
        /// Public alias that forwards all filters unchanged to BuscaPagamentoQRBeltaroItens, where
        /// an empty string means no filter.
        /// </summary>
        public PagamentoQRBeltaroResult BuscaItens(PagamentoQRBeltaroCapa capa, string tipoDePagamento = "", string tipoServicoOS = "", string solicitacoesOs = "")
        {
            return BuscaPagamentoQRBeltaroItens(capa, tipoDePagamento, tipoServicoOS, solicitacoesOs);
        }

        /// <summary>
        /// Reads one item by its full key. The SOLICITACOES_OS column is appended only when
        /// FuncoesGerais reports closing by solicitation for the empresa and revenda; the same flag
        /// gates that column in every read of this class that includes it and in the insert.
        /// </summary>
        public PagamentoQRBeltaroItem BuscaItem(int empresa, int revenda, long contato, int sequencia, DbTransaction transaction = null)
        {
            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(empresa, revenda);

            var query = $@"{this.SelectFatPgtoQrBeltaroItem}
                            {(encerrarOsPorSolicitacao ? ", POI.SOLICITACOES_OS AS SolicitacoesOs " : "")}
                             FROM FAT_PAGTO_QRLINX_ITEM POI
                            WHERE POI.EMPRESA = :empresa
                              AND POI.REVENDA = :revenda
                              AND POI.CONTATO = :contato
                              AND POI.SEQUENCIA = :sequencia";

            return DbContext.Obter<PagamentoQRBeltaroItem>(query, new { empresa, revenda, contato, sequencia }, transaction);
        }

        /// <summary>
        /// Looks an item up by the provider's Identificador alone. SOLICITACOES_OS is then read in
        /// a second scalar query only when the flag is on for that item's empresa and revenda,
        /// which are known only after the first read.
        /// </summary>
        public PagamentoQRBeltaroItem BuscaItemPorIdentificador(string Identificador)
        {
            var query = $@"{this.SelectFatPgtoQrBeltaroItem}
                             FROM FAT_PAGTO_QRLINX_ITEM POI
                            WHERE POI.IDENTIFICADOR = :Identificador";

            var pagamento = DbContext.Obter<PagamentoQRBeltaroItem>(query, new { Identificador });

            if (new FuncoesGerais().EncerrarOsPorSolicitacaoScania(pagamento.Empresa, pagamento.Revenda))
            {
                query = @"SELECT POI.SOLICITACOES_OS
                           FROM FAT_PAGTO_QRLINX_ITEM POI
                          WHERE POI.IDENTIFICADOR = :Identificador";

                pagamento.SolicitacoesOs = DbContext.ObterScalar<string>(query, new { Identificador });
            }

            return pagamento;
        }

        /// <summary>
        /// Returns items across all empresas whose STATUS is 1 or 2 and whose TIPO and SUBTIPO are
        /// both 'Q'. The status codes are compared as raw numbers, not through
        /// SituacaoPagamentoQRBeltaro.
        /// </summary>
        public List<PagamentoQRBeltaroItem> BuscaItensPendentes()
        {
            var query = $@"{this.SelectFatPgtoQrBeltaroItem} 
                             FROM FAT_PAGTO_QRLINX_ITEM POI
                            WHERE POI.STATUS in (1, 2)
                              AND POI.TIPO = 'Q'
                              AND POI.SUBTIPO = 'Q'";

            return DbContext.ObterLista<PagamentoQRBeltaroItem>(query);
        }

        /// <summary>
        /// Public access to the payment-means lookup, typed to the narrower IPagamentoOnlineBase.
        /// Callers that need cancellation test the result for IMeioPagamentoOnline, as
        /// CriaPagamento does.
        /// </summary>
        public static IPagamentoOnlineBase BuscaMeioPagamentoBase(char Tipo, char Subtipo)
        {
            return BuscaMeioPagamento(Tipo, Subtipo);
        }

        #region Metodos privados

        /// <summary>
        /// Chooses the provider by tipo and subtipo: a 'Q' in either one selects a new
        /// QRBeltaroPagamentoOnline on each call. Anything else yields null, which CriaPagamento
        /// and ConsultaPagamentoOnline turn into a PreconditionFailed error.
        /// </summary>
        private static IMeioPagamentoOnline BuscaMeioPagamento(char Tipo, char Subtipo)
        {
            if (Tipo.Equals('Q') || Subtipo.Equals('Q'))
                return new MelveLin.Faturamento.Modulo.QRBeltaroPagamentoOnline();
            return null;
        }

        /// <summary>
        /// Inserts the item as currently filled in Pagamento.Item. isOracle holds the text ORACLE
        /// or SQLSERVER, which CNPUtils.DataPSql receives to inline the inclusion date into the
        /// SQL; every other value is bound. SOLICITACOES_OS is added to both the column list and
        /// the value list only when the flag is on, so the two halves must change together.
        /// </summary>
        public void CriaPagamentoOnlineItem(PagamentoQRBeltaroModel Pagamento, IDbTransaction Transacao = null)
        {
            var isOracle = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(Pagamento.Item.Empresa, Pagamento.Item.Revenda);
     
            var query = $@"INSERT INTO FAT_PAGTO_QRLINX_ITEM (EMPRESA,
                                                               REVENDA,
                                                               CONTATO,
                                                               TIPO,
                                                               SUBTIPO,
                                                               VALOR,
                                                               SEQUENCIA,
                                                               STATUS,
                                                               IDENTIFICADOR,
                                                               PARCELAS,
                                                               POS_ID,
                                                               ID_TRANSACAO,
                                                               QR_CODE,
                                                               QR_LINK,
                                                               METODO_PAGAMENTO,
                                                               URL_PAGAMENTO,
                                                               COMPROVANTE,
                                                               TIPO_SERVICO_OS,
                                                               DTA_INCLUSAO,
                                                               USUARIO
                                                               {(encerrarOsPorSolicitacao ? ", SOLICITACOES_OS" : "")}
                                                              ) VALUES (
                                                               :Empresa,
                                                               :Revenda,
                                                               :Contato,
                                                               :Tipo,
                                                               :Subtipo,
                                                               :Valor,
                                                               :Sequencia,
                                                               :Status,
                                                               :Identificador,
                                                               :Parcelas,
                                                               :PosId,
                                                               :IdTransacao,
                                                               :QRCode,
                                                               :QRLink,
                                                               :MetodoPagamento,
                                                               :UrlPagamento,
                                                               :Comprovante,
                                                               :TipoServicoOS,
                                                               {CNPUtils.DataPSql(Pagamento.Item.DtaInclusao, isOracle)},
                                                               :Usuario
                                                               {(encerrarOsPorSolicitacao ? ", :SolicitacoesOs" : "")})";

            DbContext.Execute(query, Pagamento.Item, Transacao);
        }
        /// <summary>
        /// SELECT 1 gives 1 when the capa row exists. With no row the nullable scalar stays null,
        /// and that is the test used. Capa supplies Empresa, Revenda and Contato as parameters by
        /// property name.
        /// </summary>
        public bool ExistePagamento(PagamentoQRBeltaroCapa Capa, DbTransaction transaction = null)
        {
            var query = "SELECT 1 FROM FAT_PAGTO_QRLINX_CAPA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

            return DbContext.ObterScalar<int?>(query, Capa, transaction) != null;
        }
        /// <summary>
        /// Writes provider results back onto one item, matched by its full key and Identificador
        /// together, so an item whose identifier differs from the stored one is not updated.
        /// TIPO_SERVICO_OS joins the match only when the item carries a value; with none, any
        /// stored type matches.
        /// </summary>
        public void AtualizaInfoPagamento(PagamentoQRBeltaroItem Pagamento, DbTransaction transaction = null)
        {
            string query = @"UPDATE FAT_PAGTO_QRLINX_ITEM SET
                            METODO_PAGAMENTO = :MetodoPagamento, 
                            STATUS = :Status, 
                            URL_PAGAMENTO = :UrlPagamento,
                            BANCO = :Banco,
                            CONDICAO = :Condicao,
                            TAXA_ADMINISTRADORA = :TaxaAdministradora,
                            COMPROVANTE = :Comprovante,
                            ID_TRANSACAO = :IdTransacao
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato 
                            AND TIPO = :Tipo 
                            AND SUBTIPO = :Subtipo
                            AND SEQUENCIA = :Sequencia
                            AND IDENTIFICADOR = :Identificador ";

            if (Pagamento.TipoServicoOS.HasValue)
            {
                query += " AND TIPO_SERVICO_OS = :TipoServicoOS ";
            }
            
            DbContext.Execute(query, Pagamento, transaction);
        }

        /// <summary>
        /// Marks one item cancelled by key. It checks neither Identificador nor the current status
        /// and does not contact the provider; CancelaPagamentoOnline is the path that also cancels
        /// remotely.
        /// </summary>
        public void AtualizaStatusItemCancelado(int empresa, int revenda, long contato, int sequencia, DbTransaction transaction = null)
        {
            string query = @"UPDATE FAT_PAGTO_QRLINX_ITEM
                           SET STATUS = :cancelado
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato
                           AND SEQUENCIA = :sequencia";

            DbContext.Execute(query, new { cancelado = SituacaoPagamentoQRBeltaro.Cancelado, empresa, revenda, contato, sequencia }, transaction);
        }

        /// <summary>
        /// Creates one QR item end to end, in this order: status and means are validated, the
        /// sequence is checked against stored items, the provider creates the charge, and only then
        /// is the item row inserted. The capa is inserted earlier and outside the item transaction,
        /// so it remains even when the item insert is rolled back.
        /// </summary>
        public void CriaPagamento(PagamentoQRBeltaroModel Pagamento)
        {
            // Refuses any item whose Status is not Criado before anything is written.
            if (!Pagamento.Item.Status.Equals(SituacaoPagamentoQRBeltaro.Criado))
                throw new BeltaroException("Para criar um pagamento, ele deve ser enviado com status nulo ou criado.",
                    null, System.Net.HttpStatusCode.PreconditionFailed);

            if (!ExistePagamento(Pagamento.Capa))
                CriaPagamentoQRBeltaroCapa(Pagamento.Capa);

            var Meio = BuscaMeioPagamentoBase(Pagamento.Item.Tipo, Pagamento.Item.Subtipo);

            if (Meio == null)
                throw new BeltaroException("Não foi possivel identificar o meio de pagamento. Verifique o tipo informado.",
                    null, System.Net.HttpStatusCode.PreconditionFailed);

            // A null Sequencia counts as 0 and so always fails VerificaSequencia. Unlike the other
            // checks here, this error carries a captured StackTrace and status
            // InternalServerError.
            if (!VerificaSequencia(Pagamento.Capa, Pagamento.Item.Sequencia ?? 0))
                throw new BeltaroException("Valor da sequencia inválido! Verifique se não existe outro navegador aberto para o mesmo atendimento, atualize a página e tente novamente.",
                    new StackTrace(true), System.Net.HttpStatusCode.InternalServerError);


            // The provider call returns the transaction id, identifier, method, QR data and
            // payment URL. They are copied onto Item so that CriaPagamentoOnlineItem binds them.
            // DtaInclusao keeps only the date part of the local clock.
            var getTransaction = Meio.CriaPagamento(Pagamento);
            Pagamento.Item.IdTransacao = getTransaction.IdTransacao;
            Pagamento.Item.Identificador = getTransaction.Identificador;
            Pagamento.Item.MetodoPagamento = getTransaction.MetodoPagamento;
            Pagamento.Item.QRCode = getTransaction.QRCode;
            Pagamento.Item.QRLink = getTransaction.QRLink;
            Pagamento.Item.UrlPagamento = getTransaction.UrlPagamento;
            Pagamento.Item.DtaInclusao = DateTime.Now.Date;

            // Only the item insert is in the transaction. If it fails, the transaction is rolled
            // back and, when the means implements IMeioPagamentoOnline, the charge just created at
            // the provider is cancelled, so no remote charge is left without a row. The original
            // exception is then rethrown.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                CriaPagamentoOnlineItem(Pagamento, transaction);
                transaction.Commit();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                if (Meio is IMeioPagamentoOnline pagamentoOnline)
                    pagamentoOnline.CancelaPagamento(Pagamento.Item);
                throw;
            }
            finally
            {
                transaction.Dispose();
            }
        }
        /// <summary>
        /// Refreshes every item of the attendance that is still in status 1 or 2 and has a POS_ID,
        /// querying the provider through ConsultaPagamentoOnline one identifier at a time. An
        /// exception for one item stops the loop for the remaining ones.
        /// </summary>
        public void AtualizaPendentes(int Empresa, int Revenda, int Contato)
        {
            var query = @"SELECT IDENTIFICADOR FROM FAT_PAGTO_QRLINX_ITEM WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND STATUS IN (1, 2) AND POS_ID IS NOT NULL";

            var Pendentes = DbContext.ObterLista<string>(query, new { Empresa, Revenda, Contato });

            if (Pendentes.Count > 0)
                foreach (var item in Pendentes)
                    ConsultaPagamentoOnline(Empresa, Revenda, Contato, item);
        }

        /// <summary>
        /// Turns the attendance's paid QR items into financial records. With execucaoManual true,
        /// pending items are refreshed first and the run always ends by throwing, either an error
        /// or AlreadyReported with an OK dialog. With false, as used by RotinaExecutarConsultaPgto,
        /// the refresh is skipped, which keeps ConsultaPagamentoOnline from re-entering this
        /// method, and the item list is returned.
        /// </summary>
        public PagamentoQRBeltaroResult ConsultaPagamentoQRBeltaro(PagamentoQRBeltaroCapa PagamentoQRBeltaroCapaDados, bool execucaoManual = true)
        {

            if (execucaoManual)
                AtualizaPendentes(PagamentoQRBeltaroCapaDados.Empresa, PagamentoQRBeltaroCapaDados.Revenda, PagamentoQRBeltaroCapaDados.Contato);

            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(PagamentoQRBeltaroCapaDados.Empresa, PagamentoQRBeltaroCapaDados.Revenda);

            // A fresh capa holding only the key is used for the item search. It passes no service
            // type or solicitations, so only TIPO = 'Q' filters the items.
            var Capa = new PagamentoQRBeltaroCapa
            {
                Empresa = PagamentoQRBeltaroCapaDados.Empresa,
                Revenda = PagamentoQRBeltaroCapaDados.Revenda,
                Contato = PagamentoQRBeltaroCapaDados.Contato
            };

            var lista = BuscaPagamentoQRBeltaroItens(Capa, "Q");

            if (lista == null)
                throw new BeltaroException("Não foi possível encontrar os itens. Tente novamente", null, System.Net.HttpStatusCode.PreconditionFailed);

            // Any item still Criado or Iniciado blocks processing, so one unfinished charge also
            // holds back the paid ones.
            if (lista.Items.Exists(item => item.Status == SituacaoPagamentoQRBeltaro.Criado || item.Status == SituacaoPagamentoQRBeltaro.Iniciado))
                throw new BeltaroException("Existem pagamentos pendentes.", null, System.Net.HttpStatusCode.PreconditionFailed);

            // Only Sucesso items are processed. An attendance with no such item is an error rather
            // than an empty success.
            var itensPagos = lista.Items.FindAll(item => item.Status == SituacaoPagamentoQRBeltaro.Sucesso);

            if (itensPagos.Count < 1)
                throw new BeltaroException("Não existem itens pagos.", null, System.Net.HttpStatusCode.PreconditionFailed);

            var retorno = new PagamentoQRBeltaroResult();

            var message = RotinaTrataPgtos(PagamentoQRBeltaroCapaDados, encerrarOsPorSolicitacao, itensPagos, retorno);

            if (execucaoManual)
            {
                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.DialogoOk(message);
                // AlreadyReported carries the summary dialog to the client. It ends the manual run
                // even when every item succeeded.
                throw new BeltaroException("Operação necessita de confirmação", "", null, (int)System.Net.HttpStatusCode.AlreadyReported, "", dialogo);
            }

            return lista;
        }

        /// <summary>
        /// Creates the financial records for each paid item and builds a two-part message.
        /// ValorAdicional is read once for the attendance. Contador passes the item's zero-based
        /// position, so the third item gets 2. Each item is added to retorno with its
        /// MensagemRetorno, whether it succeeded or not.
        /// </summary>
        private string RotinaTrataPgtos(PagamentoQRBeltaroCapa PagamentoQRBeltaroCapaDados, bool encerrarOsPorSolicitacao, List<PagamentoQRBeltaroItem> itensPagos, PagamentoQRBeltaroResult retorno)
        {
            int contador = 0;
            double valorAdicional = new FatDadoAdicionalModulo().RetornaValorAdicional(PagamentoQRBeltaroCapaDados.Empresa, PagamentoQRBeltaroCapaDados.Revenda,  PagamentoQRBeltaroCapaDados.Contato, PagamentoQRBeltaroCapaDados.TipoAtendimento);
            var sucesso = string.Empty;
            var falha = string.Empty;
            FatCadastroPdvModulo cadastroPdvModulo = new FatCadastroPdvModulo();
            QRBeltaroModulo modulo = new QRBeltaroModulo();

            foreach (var PagamentoOnlineItem in itensPagos)
            {
                var amb = cadastroPdvModulo.BuscaAmbienteRevenda(PagamentoQRBeltaroCapaDados.Empresa, PagamentoQRBeltaroCapaDados.Revenda);
                // The provider's situation is queried again for each item, in the revenda's
                // environment, only to obtain its payment time from data.date_time.
                string responseDataDados = modulo.ConsultaSituacao(PagamentoOnlineItem.Identificador, amb).data.date_time;
                // The time is parsed as pt-BR, day first, and an empty value falls back to the
                // current local time. Text that cannot be parsed throws FormatException and aborts
                // the loop.
                var dataPagamento = !string.IsNullOrEmpty(responseDataDados) ? DateTime.Parse(responseDataDados, new CultureInfo("pt-BR")) : DateTime.Now;

                var data = new CriaAdiantRetornoQRBeltaroModel
                {
                    Empresa = PagamentoQRBeltaroCapaDados.Empresa,
                    Revenda = PagamentoQRBeltaroCapaDados.Revenda,
                    Contato = PagamentoQRBeltaroCapaDados.Contato,
                    Departamento = PagamentoQRBeltaroCapaDados.Departamento,
                    Valor = PagamentoOnlineItem.Valor.ToDouble(),
                    PaymentId = PagamentoOnlineItem.Identificador,
                    TransactionId = PagamentoOnlineItem.IdTransacao,
                    PosId = PagamentoOnlineItem.PosId,
                    PaymentMethod = PagamentoOnlineItem.MetodoPagamento,
                    Cliente = PagamentoQRBeltaroCapaDados.Cliente,
                    Usuario = PagamentoQRBeltaroCapaDados.Usuario,
                    TipoServicoOs = encerrarOsPorSolicitacao ? PagamentoOnlineItem.TipoServicoOS : null,
                    SolicitacoesOs = encerrarOsPorSolicitacao ? PagamentoOnlineItem.SolicitacoesOs : null,
                    ValorTotal = PagamentoQRBeltaroCapaDados.ValorTotal,
                    ValorAdicional = valorAdicional,
                    Contador = contador,
                    DataPagamento = dataPagamento
                };
                
                // A false return covers both an advance that already exists for this payment and a
                // missing titulo, so such items are listed under failures. Exceptions from deeper
                // steps escape the loop and lose the text built so far.
                if (CriaAdiantamentoRetornoQRBeltaro(data))
                {
                    sucesso += $"Valor: R$ {PagamentoOnlineItem.Valor.ToString("F2")} - Identificador: {PagamentoOnlineItem.Identificador}\r\n";
                    PagamentoOnlineItem.MensagemRetorno = $"Pagamento processado com sucesso - Valor: {PagamentoOnlineItem.Valor} - Identificador: {PagamentoOnlineItem.Identificador}";
                }
                else
                {
                    falha += $"Valor: R$ {PagamentoOnlineItem.Valor.ToString("F2")} - Identificador: {PagamentoOnlineItem.Identificador}\r\n";
                    PagamentoOnlineItem.MensagemRetorno = "Não foi possível processar o pagamento de identificador: " + PagamentoOnlineItem.Identificador;
                }

                retorno.Items.Add(PagamentoOnlineItem);
                contador += 1;
            }

            // Example: one success of 50 and one failure of 20 give the success header, a line
            // with R$ 50 in two decimals and its identifier, then the failure header with its
            // line. With neither list filled, the result is an empty string.
            var message = "";
            if (sucesso != "")
                message += $"Pagamento(s) processado(s) com sucesso:\r\n " + sucesso;
            if (falha != "")
                message += $"Não foi possível processar o pagamento de identificador(es):\r\n " + falha;
            return message;
        }

        /// <summary>
        /// Detects an advance titulo already created for this payment: TIPO 'AD', DUPLICATA '00'
        /// and the provider's payment id for the cliente. PAYMENT_ID reaches titulos only through
        /// RetornoQRBeltaroAlteraTitulo, so this check recognises only advances whose accounting
        /// step reached that update.
        /// </summary>
        public bool ExisteAdiantamentoQR(int empresa, int revenda, int cliente, string identificador)
        {

            string slcSql = @"SELECT COUNT(DUPLICATA)
                             FROM FIN_TITULO
                             WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND DUPLICATA = '00'
                             AND CLIENTE = :cliente
                             AND TIPO = 'AD'
                             AND PAYMENT_ID = :identificador";

            return DbContext.ExecuteScalar<int>(slcSql, new { empresa, revenda, cliente, identificador }) > 0;
        }

        /// <summary>
        /// Creates the advance for one paid QR item, in this order: return settings lookup,
        /// duplicate check, new GER_OPERACAO number, TEF advance titulo, accounting, then
        /// payment-form rows. It returns false when the advance already exists or no titulo was
        /// produced, and true whenever a titulo exists, even if accounting did not succeed; in that
        /// case no payment-form rows are written. Only the GER_OPERACAO insert and the BuscaNroDias
        /// call receive the optional transaction.
        /// </summary>
        public bool CriaAdiantamentoRetornoQRBeltaro(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaro, DbTransaction transaction = null)
        {
            var InfoQRBeltaro = new GerRevendaModulo().BuscaInformacoesRetornoQRBeltaro(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda, CriaAdiantRetornoQRBeltaro.Contato, CriaAdiantRetornoQRBeltaro.PaymentId);

            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda);

            if (!ExisteAdiantamentoQR(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda, CriaAdiantRetornoQRBeltaro.Cliente, CriaAdiantRetornoQRBeltaro.PaymentId))
            {
                // The operation number reserved here becomes the advance's OPERACAO and the key
                // for the accounting and titulo updates below.
                var gerOperacaoModel = RotinaGerOperacao(CriaAdiantRetornoQRBeltaro, transaction);

                bool bLcRecebimentoOk = true;
                var retorno = RotinaAdiantamentoTEF(CriaAdiantRetornoQRBeltaro, InfoQRBeltaro, gerOperacaoModel);

                if (retorno.Titulo > 0)
                {
                    // bLcRecebimentoOk starts true, so when no cheque or card titulo exists for
                    // the operation, the accounting step is skipped and the payment-form rows are
                    // still written.
                    bLcRecebimentoOk = this.RotinaLancaContabilidade(CriaAdiantRetornoQRBeltaro, bLcRecebimentoOk, retorno);

                    if (bLcRecebimentoOk)
                    {
                        if (encerrarOsPorSolicitacao)
                        {
                            // With the flag on, the model's Contador is replaced by BuscaNroDias
                            // for the advance condition. RetornoQRBeltaroInsereFormaPagamento
                            // below takes its counter from the literal 1 argument instead.
                            CriaAdiantRetornoQRBeltaro.Contador = new OfiFormaPagamentoModulo().BuscaNroDias(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda, CriaAdiantRetornoQRBeltaro.Contato, 1, InfoQRBeltaro.CondicaoAdiantamento, null,transaction);
                        }
                        // These fields tie the payment-form row to the new titulo: duplicata '00',
                        // origin 'P', and the condition taken from the revenda's return settings.
                        CriaAdiantRetornoQRBeltaro.CondicaoAdiantamento = InfoQRBeltaro.CondicaoAdiantamento;
                        CriaAdiantRetornoQRBeltaro.Titulo = retorno.Titulo;
                        CriaAdiantRetornoQRBeltaro.Duplicata = "00";
                        CriaAdiantRetornoQRBeltaro.Origem = "P";
                        RetornoQRBeltaroInsereFormaPagamento(CriaAdiantRetornoQRBeltaro, 1);
                        GravaOfiFormaPagamentoOsQrBeltaro(CriaAdiantRetornoQRBeltaro);
                    }
                }
                else
                    return false;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Posts accounting only when FIN_TITULO holds a CH or CT titulo for the operation;
        /// otherwise the incoming flag is returned unchanged. When LancaContabilidade returns
        /// status 0, it stamps the payment ids on the operation's CT and AD titulos and moves the
        /// QR item to status 5. Any other status returns false.
        /// </summary>
        private bool RotinaLancaContabilidade(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaro, bool bLcRecebimentoOk, AdiantamentoTEFResponse retorno)
        {
            if (RetornoQRBeltaroAdiantamentoChequeCartao(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda, retorno.Operacao))
            {
                if(new ContabilidadeModulo().LancaContabilidade(CriaAdiantRetornoQRBeltaro.Empresa, CriaAdiantRetornoQRBeltaro.Revenda, CriaAdiantRetornoQRBeltaro.Usuario, retorno.Operacao, retorno.Operacao, "A", "null", 0, "", 0, retorno.Titulo.ToString(), 0, CriaAdiantRetornoQRBeltaro.DataPagamento).status == 0)
                {
                    RetornoQRBeltaroAlteraTitulo(CriaAdiantRetornoQRBeltaro, retorno.Operacao);
                    RetornoQRBeltaroAlteraPagamentoItem(CriaAdiantRetornoQRBeltaro.PaymentId);
                    bLcRecebimentoOk = true;
                }
                else
                    bLcRecebimentoOk = false;
            }

            return bLcRecebimentoOk;
        }

        /// <summary>
        /// Builds the TEF advance request from the paid item and the revenda's return settings: one
        /// installment, no batch number, and the payment time as the operation date. A nonzero
        /// Status from CriaAdiantamentoTEF is thrown as PreconditionFailed with its message. A
        /// successful call that returns pTitulo 0 makes CriaAdiantamentoRetornoQRBeltaro return
        /// false.
        /// </summary>
        private static AdiantamentoTEFResponse RotinaAdiantamentoTEF(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaro, InfoQRBeltaro infoQRBeltaro, GerOperacaoModel gerOperacaoModel)
        {
            var retorno = new AdiantamentoTEFResponse()
            {
                Titulo = 0,
                Operacao = Convert.ToInt32(gerOperacaoModel.Operacao)
            };

            var adiantamentoTEF = new DTO.Models.Financeiro.AdiantamentoTefModel()
            {
                PEmpresa = CriaAdiantRetornoQRBeltaro.Empresa,
                PRevenda = CriaAdiantRetornoQRBeltaro.Revenda,
                POperacao = retorno.Operacao,
                PCliente = CriaAdiantRetornoQRBeltaro.Cliente,
                PBanco = infoQRBeltaro.Banco,
                PUsuario = CriaAdiantRetornoQRBeltaro.Usuario,
                PNroLote = string.Empty,
                PParcelas = 1,
                POrigem = infoQRBeltaro.OrigemAdiantamento,
                PDepartamento = CriaAdiantRetornoQRBeltaro.Departamento,
                PValor = Convert.ToDecimal(CriaAdiantRetornoQRBeltaro.Valor),
                PHistorico = infoQRBeltaro.Historico,
                PDataOperacao = CriaAdiantRetornoQRBeltaro.DataPagamento,
                POrigemCartao = infoQRBeltaro.OrigemCartao,
                PixStoneBanking = false
            };

            var adiantamento = new ContabilidadeModulo().CriaAdiantamentoTEF(adiantamentoTEF);
            if (!adiantamento.Status.Equals(0))
                throw new BeltaroException(adiantamento.Mensagem, null, System.Net.HttpStatusCode.PreconditionFailed);

            retorno.Titulo = adiantamento.pTitulo;
            return retorno;
        }

        /// <summary>
        /// Reserves the next OPERACAO number for the empresa and revenda through
        /// BuscaProximoNumeroTran and records it in GER_OPERACAO with a fixed description and the
        /// current time. Any failure, in numbering or in the insert, is rethrown as
        /// PreconditionFailed with its message appended directly after the prefix text.
        /// </summary>
        private GerOperacaoModel RotinaGerOperacao(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaro, DbTransaction transaction)
        {

            var modeloGer = new GerOperacaoModel();
            try
            {
                modeloGer.Empresa = CriaAdiantRetornoQRBeltaro.Empresa;
                modeloGer.Revenda = CriaAdiantRetornoQRBeltaro.Revenda;
                // Unlike the other FuncoesGerais instances in this class, this one receives the
                // module's DbContext.
                modeloGer.Operacao = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(
                    CriaAdiantRetornoQRBeltaro.Empresa, 
                    CriaAdiantRetornoQRBeltaro.Revenda, 
                    "GER_OPERACAO", 
                    "OPERACAO", 
                    1, 
                    "", 
                    0);
                modeloGer.DtaOperacao = DateTime.Now;
                modeloGer.DesOperacao = "TITULO AD / CR PAGTO QRLINX";
                modeloGer.Usuario = CriaAdiantRetornoQRBeltaro.Usuario;
                new GerOperacaoModulo().CriaRegistroGerOperacao(modeloGer, transaction);
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro em GER_OPERACAO." + ex.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
            }

            return modeloGer;
        }

        /// <summary>
        /// Adds one OFI_FORMA_PAGAMENTO line for the advance. NRO_DIAS is the next free number for
        /// the same contato, condition and counter: with rows 1 and 2 present it becomes 3, and
        /// with none it becomes 1. The percentage is the advance's share of ValorTotal plus
        /// ValorAdicional, computed from the unrounded value before Valor itself is rounded to two
        /// places.
        /// </summary>
        public void RetornoQRBeltaroInsereFormaPagamento(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaroDados, int Contador)
        {

            var slcSql = @" select COALESCE(MAX(OFP.NRO_DIAS), 0) + 1 NroDias 
                              from OFI_FORMA_PAGAMENTO OFP
                             where OFP.EMPRESA = :empresa
                               and OFP.REVENDA = :revenda
                               and OFP.CONTATO = :contato
                               and OFP.CONDICAO = :condicao
                               and OFP.CONTADOR = :Contador ";

            int NroDias = DbContext.ExecuteScalar<int>(slcSql, new
            {
                empresa = CriaAdiantRetornoQRBeltaroDados.Empresa,
                revenda = CriaAdiantRetornoQRBeltaroDados.Revenda,
                contato = CriaAdiantRetornoQRBeltaroDados.Contato,
                condicao = CriaAdiantRetornoQRBeltaroDados.CondicaoAdiantamento,
                Contador
            });

            // Example: Valor 150, ValorTotal 500 and ValorAdicional 100 give 150 / 600 * 100 =
            // 25.00. From RotinaExecutarConsultaPgto, ValorTotal is the value of the item whose
            // poll triggered the run, so that item with no additional value reads 100.00.
            var Percentual = Math.Round((CriaAdiantRetornoQRBeltaroDados.Valor / (CriaAdiantRetornoQRBeltaroDados.ValorTotal + CriaAdiantRetornoQRBeltaroDados.ValorAdicional)) * 100.0, 2);
            CriaAdiantRetornoQRBeltaroDados.Valor = Math.Round(CriaAdiantRetornoQRBeltaroDados.Valor, 2);

            slcSql = @"insert into OFI_FORMA_PAGAMENTO
                             (EMPRESA, REVENDA, CONTATO, CONTADOR, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL, TITULO, DUPLICATA, REVENDA_TITULO, ORIGEM)
                           values
                             (:Empresa, :Revenda, :Contato, :Contador, :CondicaoAdiantamento, :NroDias, :Valor, :Percentual, :Titulo, :Duplicata, :RevendaTitulo, :Origem)";

            DbContext.Execute(slcSql, new
            {
                CriaAdiantRetornoQRBeltaroDados.Empresa,
                CriaAdiantRetornoQRBeltaroDados.Revenda,
                CriaAdiantRetornoQRBeltaroDados.Contato,
                Contador,
                CriaAdiantRetornoQRBeltaroDados.CondicaoAdiantamento,
                NroDias,
                CriaAdiantRetornoQRBeltaroDados.Valor,
                Percentual,
                CriaAdiantRetornoQRBeltaroDados.Titulo,
                CriaAdiantRetornoQRBeltaroDados.Duplicata,
                RevendaTitulo = CriaAdiantRetornoQRBeltaroDados.Revenda,
                CriaAdiantRetornoQRBeltaroDados.Origem
            });
        }

        /// <summary>
        /// Writes status 5 as a raw code once accounting succeeds. Rows are matched by
        /// Identificador alone, across all empresas.
        /// </summary>
        public void RetornoQRBeltaroAlteraPagamentoItem(string pPaymentId)
        {
            string slcSql = @"update FAT_PAGTO_QRLINX_ITEM
                              set STATUS = 5
                            where IDENTIFICADOR = :pPaymentId";

            DbContext.Execute(slcSql, new { pPaymentId });
        }

        /// <summary>
        /// Copies the provider's payment, POS, transaction and method ids onto every CT or AD
        /// titulo of the operation for that cliente. The PAYMENT_ID written here is what later lets
        /// ExisteAdiantamentoQR find the advance.
        /// </summary>
        public void RetornoQRBeltaroAlteraTitulo(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaroDados, int Operacao)
        {
            string slcSql = @"update FIN_TITULO
                              set PAYMENT_ID = :pPaymentId,
                                  POS_ID = :pPosId,
                                  TRANSACTION_ID = :pTransactionId,
                                  PAYMENT_METHOD = :pPaymentMethod
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and CLIENTE = :Cliente
                              and TIPO in ('CT', 'AD')
                              AND OPERACAO = :Operacao";

            DbContext.Execute(slcSql, new
            {
                CriaAdiantRetornoQRBeltaroDados.Empresa,
                CriaAdiantRetornoQRBeltaroDados.Revenda,
                CriaAdiantRetornoQRBeltaroDados.Cliente,
                Operacao,
                pPaymentId = CriaAdiantRetornoQRBeltaroDados.PaymentId,
                pPosId = CriaAdiantRetornoQRBeltaroDados.PosId,
                pTransactionId = CriaAdiantRetornoQRBeltaroDados.TransactionId,
                pPaymentMethod = CriaAdiantRetornoQRBeltaroDados.PaymentMethod,
            });
        }

        /// <summary>
        /// True when the scalar read returns a non-null TITULO for a CH or CT titulo of the
        /// operation; RotinaLancaContabilidade posts accounting only in that case.
        /// </summary>
        public bool RetornoQRBeltaroAdiantamentoChequeCartao(int Empresa, int Revenda, int Operacao)
        {

            string slcSql = @"select TITULO
                             from FIN_TITULO
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and TIPO in ('CH', 'CT')
                              and OPERACAO = :Operacao";

            return DbContext.ObterScalar<string>(slcSql, new { Empresa, Revenda, Operacao }) != null;
        }

        /// <summary>
        /// Inserts a GER_OPERACAO row with a number supplied by the caller and the current time. It
        /// does not reserve the number, so the caller must obtain it first, as RotinaGerOperacao
        /// does through BuscaProximoNumeroTran.
        /// </summary>
        public void RetornoQRBeltaroInsereGerOperacao(int Empresa, int Revenda, int Operacao, int Usuario)
        {

            string slcSql = @"insert into GER_OPERACAO
                             (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO)
                           values
                             (:Empresa, :Revenda, :Operacao, :DtaOperacao, 'TITULO AD/CR PAGTO QRLINX', :Usuario)";

            DbContext.Execute(slcSql, new
            {
                Empresa,
                Revenda,
                Operacao,
                Usuario,
                DtaOperacao = DateTime.Now
            });
        }

        /// <summary>
        /// Lists an attendance's items through the capa join and, unlike the shared select,
        /// includes QR_LINK. Each optional filter is appended inside the ON clause, whose
        /// parenthesis is closed only after them, so every added condition must come before the
        /// closing text. An empty tipoDePagamento means any type, and solicitacoesOs filters only
        /// when the flag is on.
        /// </summary>
        public PagamentoQRBeltaroResult BuscaPagamentoQRBeltaroItens(PagamentoQRBeltaroCapa Capa, string tipoDePagamento = "", string tipoServicoOS = "", string solicitacoesOs = "")
        {
            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(Capa.Empresa, Capa.Revenda);

            string query = $@"SELECT 
                                POI.EMPRESA AS Empresa, 
                                POI.REVENDA AS Revenda,
                                POI.CONTATO AS Contato,
                                POI.TIPO AS Tipo,
                                POI.SUBTIPO AS Subtipo,
                                POI.SEQUENCIA AS Sequencia, 
                                POI.VALOR AS Valor,
                                POI.PARCELAS AS Parcelas,
                                POI.OPERACAO AS Operacao, 
                                POI.IDENTIFICADOR AS Identificador,
                                POI.ID_TRANSACAO AS IdTransacao,
                                POI.POS_ID AS PosId, 
                                POI.QR_CODE as QRCode, 
                                POI.QR_LINK as QRLink, 
                                POI.METODO_PAGAMENTO AS MetodoPagamento,
                                POI.URL_PAGAMENTO AS UrlPagamento,
                                POI.COMPROVANTE AS Comprovante,
                                POI.STATUS AS Status,
                                POI.TIPO_SERVICO_OS AS TipoServicoOS,
                                POI.DTA_INCLUSAO AS DtaInclusao,
                                POI.USUARIO AS Usuario
                                {(encerrarOsPorSolicitacao ? ", SOLICITACOES_OS AS SolicitacoesOs" : "")}
                            FROM FAT_PAGTO_QRLINX_CAPA POC 
                                INNER JOIN FAT_PAGTO_QRLINX_ITEM POI ON
                                (POI.EMPRESA = POC.EMPRESA
                                AND POI.REVENDA = POC.REVENDA
                                AND POI.CONTATO = POC.CONTATO ";

            if (!String.IsNullOrEmpty(tipoDePagamento))
            {
                query += " AND POI.TIPO = :tipoDePagamento ";
            }
            // Example: TipoAtendimento 'O' with tipoServicoOS 'E' returns items of type E plus
            // those whose TIPO_SERVICO_OS is null. For any other attendance type the argument is
            // ignored.
            if (Capa.TipoAtendimento.Equals('O') && !string.IsNullOrEmpty(tipoServicoOS))
            {
                query += " AND (POI.TIPO_SERVICO_OS = :tipoServicoOS OR POI.TIPO_SERVICO_OS IS NULL) ";
            }
            if (encerrarOsPorSolicitacao && !string.IsNullOrEmpty(solicitacoesOs))
            {
                // The solicitation list is compared as one whole string, so the text 1,2 does not
                // match a row stored as 2,1.
                query += " AND POI.SOLICITACOES_OS = :solicitacoesOs ";
            }

            query += @")
                        WHERE POC.CONTATO = :Contato
                        AND POC.EMPRESA = :Empresa
                        AND POC.REVENDA = :Revenda";

            var PagamentoQr = new PagamentoQRBeltaroResult
            {
                Items = DbContext.Query<PagamentoQRBeltaroItem>(query, new { Capa.Empresa, Capa.Revenda, Capa.Contato, tipoDePagamento, tipoServicoOS, solicitacoesOs }, null, true)
            };

            return PagamentoQr;
        }

        /// <summary>
        /// Items linked to a financial operation number, read without the capa join, with
        /// SOLICITACOES_OS added when the flag is on.
        /// </summary>
        public PagamentoQRBeltaroResult BuscaPagamentoOnlineItensOperacao(int Empresa, int Revenda, int Operacao)
        {
            var encerrarOsPorSolicitacao = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(Empresa, Revenda);

            string query = $@"{this.SelectFatPgtoQrBeltaroItem} 
                            {(encerrarOsPorSolicitacao ? ", POI.SOLICITACOES_OS AS SolicitacoesOs " : "")}
                             FROM FAT_PAGTO_QRLINX_ITEM POI
                            WHERE POI.OPERACAO = :Operacao
                            AND POI.EMPRESA = :Empresa
                            AND POI.REVENDA = :Revenda";

            var PagamentoQr = new PagamentoQRBeltaroResult
            {
                Items = DbContext.Query<PagamentoQRBeltaroItem>(query, new { Empresa, Revenda, Operacao })
            };

            return PagamentoQr;
        }
        /// <summary>
        /// Client name by code alone; empresa and revenda are not part of the filter.
        /// </summary>
        public string BuscaNomeCliente(int CodigoCliente)
        {
            string query = @"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = :CodigoCliente";

            return DbContext.ExecuteScalar<string>(query, new { CodigoCliente });
        }

        /// <summary>
        /// Polls the provider for one item and stores what it reports. NovoStatus is computed
        /// before Item.Status is overwritten, since afterwards the two would always match. A paid
        /// result triggers financial processing through RotinaExecutarConsultaPgto before the
        /// status signal is sent. A changed status then notifies listeners over SignalR with the
        /// capa key, the status and the identifier.
        /// </summary>
        public PagamentoQRBeltaroInfo ConsultaPagamentoOnline(int Empresa, int Revenda, int Contato, string Identificador)
        {
            var Item = BuscaItemPorIdentificador(Identificador);

            if (Item == null)
                throw new BeltaroException("Não foi possivel achar um pagamento com o identificador " + Identificador + ".",
                    null, System.Net.HttpStatusCode.PreconditionFailed);

            var Meio = BuscaMeioPagamentoBase(Item.Tipo, Item.Subtipo);

            if (Meio == null)
                throw new BeltaroException($"Não foi possivel achar o meio de pagamento para o tipo {Item.Tipo} e subtipo {Item.Subtipo}.",
                    null, System.Net.HttpStatusCode.PreconditionFailed);

            var Pagamento = Meio.ConsultaPagamento(Item);

            // JaFoiPago is true on every poll that reports Sucesso, not only the first one, so
            // repeated polls rerun the processing. ExisteAdiantamentoQR keeps those reruns from
            // creating a second advance for an item whose titulo already carries the payment id.
            var JaFoiPago = Pagamento.Status == SituacaoPagamentoQRBeltaro.Sucesso;

            var NovoStatus = Item.Status != Pagamento.Status;

            Item.Status = Pagamento.Status;
            Item.MetodoPagamento = Pagamento.MetodoPagamento;
            Item.UrlPagamento = Pagamento.UrlPagamento;
            Item.IdTransacao = Pagamento.IdTransacao;
            Item.Comprovante = Pagamento.Comprovante;

            // The refreshed status, method, URL, transaction id and receipt are written before any
            // processing, so a later exception still leaves the new status stored.
            AtualizaInfoPagamento(Item);

            #region Listener Mensagem
            var Capa = new PagamentoQRBeltaroCapa
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
            };
            // The same payload object is also sent with the counter-attendance signal in
            // RotinaExecutarConsultaPgto.
            var SignalR = new { Capa, Status = Item.Status, Identificador = Item.Identificador };

            if (JaFoiPago)
                RotinaExecutarConsultaPgto(Item, SignalR);


            if (NovoStatus)
                ControlSignalR.EnviaSinal<object>("ConectarAtualizaStatusMeiosDePagamentos", "AtualizaStatusMeiosDePagamentos", SignalR);
            #endregion

            return new PagamentoQRBeltaroInfo
            {
                Comprovante = Item.Comprovante,
                Identificador = Item.Identificador,
                IdTransacao = Item.IdTransacao,
                MetodoPagamento = Item.MetodoPagamento,
                QRCode = Item.QRCode,
                Status = Item.Status,
                UrlPagamento = Item.UrlPagamento
            };
        }

        /// <summary>
        /// Rebuilds a full capa for an automatic run: key and attendance type come from the stored
        /// capa, department, client and opening user from the contact, and ValorTotal from this
        /// item's value. With no stored capa nothing happens. Any exception, including the
        /// pending-payments error when another item is still open, is rethrown as
        /// PreconditionFailed with the original message appended.
        /// </summary>
        private void RotinaExecutarConsultaPgto(PagamentoQRBeltaroItem Item, object signalRMensagem)
        {
            var talvez_recebeu_pedido_cliente = BuscaPagamentoQRrBeltaroCapa(Item.Empresa, Item.Revenda, Item.Contato);

            if (talvez_recebeu_pedido_cliente != null)
            {
                try
                {
                    var Detalhe = new MelveLin.CRM.Modulo.CacContatoModulo().DadosContato(talvez_recebeu_pedido_cliente.Empresa, talvez_recebeu_pedido_cliente.Revenda, talvez_recebeu_pedido_cliente.Contato, null);
                    var Capa = new PagamentoQRBeltaroCapa
                    {
                        Empresa = talvez_recebeu_pedido_cliente.Empresa,
                        Revenda = talvez_recebeu_pedido_cliente.Revenda,
                        Contato = talvez_recebeu_pedido_cliente.Contato,
                        Departamento = Detalhe.Departamento,
                        Cliente = Detalhe.Cliente,
                        Usuario = Detalhe.UsuarioAbriu,
                        TipoAtendimento = talvez_recebeu_pedido_cliente.TipoAtendimento,
                        ValorTotal = Item.Valor.ToDouble()
                    };

                    // execucaoManual false skips AtualizaPendentes, so this nested run neither
                    // polls again nor throws the confirmation dialog. The signal is sent only
                    // after the run returns without error.
                    ConsultaPagamentoQRBeltaro(Capa, false);
                    ControlSignalR.EnviaSinal<object>("ConectarAtualizaCondicaoPagamentoAtendimentoBalcao", "AtualizaCondicaoPagamentoAtendimentoBalcao", signalRMensagem);
                }
                catch (Exception Exception)
                {
                    throw new BeltaroException("Não foi possível consultar o pagamento. " + Exception.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
                }
            }
        }

        /// <summary>
        /// Cancellation in two rounds. A call without an answer throws AlreadyReported with a
        /// yes/no dialog and changes nothing; the answer is expected in
        /// perguntaConfirmarCancelamento on a later call. The answer N ends silently, and any other
        /// non-empty answer cancels. The status is set to Cancelado in memory, the provider
        /// cancels, and only then is the row updated, so a provider failure leaves the stored
        /// status untouched. Every failure is rethrown as PreconditionFailed.
        /// </summary>
        public void CancelaPagamentoOnline(PagamentoQRBeltaroItem Pagamento, string perguntaConfirmarCancelamento = null)
        {
            if (String.IsNullOrEmpty(perguntaConfirmarCancelamento))
            {
                string MensagemQuestionamento = "Tem certeza de que deseja cancelar este pagamento? Caso o valor tenha sido debitado da conta do cliente, o mesmo será estornado em até 48h.";

                var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(MensagemQuestionamento);
                throw new BeltaroException("Operação necessita de confirmação", "", null, (int)System.Net.HttpStatusCode.AlreadyReported, "", dialogo);
            }
            
            if (perguntaConfirmarCancelamento.Equals("N"))
            {
                return;
            }

            try
            {
                var Meio = BuscaMeioPagamento(Pagamento.Tipo, Pagamento.Subtipo);
                Pagamento.Status = SituacaoPagamentoQRBeltaro.Cancelado;
                Meio.CancelaPagamento(Pagamento);
                AtualizaInfoPagamento(Pagamento);

            }
            catch (Exception Exception)
            {
                throw new BeltaroException("Não foi possível cancelar o pagamento. " + Exception.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Reads the capa by key. RotinaExecutarConsultaPgto uses it to decide whether a paid item
        /// belongs to a known attendance.
        /// </summary>
        public PagamentoQRBeltaroCapaBase BuscaPagamentoQRrBeltaroCapa(int empresa, int revenda, long contato)
        {
            var slcSql = @"SELECT EMPRESA AS Empresa,
                               REVENDA AS Revenda,
                               CONTATO AS Contato,
                               CLIENTE AS Cliente,
                               TIPO_ATENDIMENTO AS TipoAtendimento
                          FROM FAT_PAGTO_QRLINX_CAPA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND CONTATO = :contato";

            return DbContext.Obter<PagamentoQRBeltaroCapaBase>(slcSql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Highest item sequence of the attendance, or 0 when there is none. A new item needs a
        /// larger value to pass VerificaSequencia, for example 4 after 3. The null-coalesce also
        /// covers a null scalar.
        /// </summary>
        public int RetornaUltimaSequenciaQrBeltaroItem(int empresa, int revenda, long contato, System.Data.IDbTransaction transacao = null)
        {
            var slcSql = @"SELECT COALESCE(MAX(FPQI.SEQUENCIA), 0) 
                             FROM FAT_PAGTO_QRLINX_CAPA FPQC
                            INNER JOIN FAT_PAGTO_QRLINX_ITEM FPQI ON (FPQC.EMPRESA = FPQI.EMPRESA
                                                                  AND FPQC.REVENDA = FPQI.REVENDA
                                                                  AND FPQC.CONTATO = FPQI.CONTATO)
                            WHERE FPQC.EMPRESA = :empresa
                              AND FPQC.REVENDA = :revenda 
                              AND FPQC.CONTATO = :contato";

            return DbContext.ExecuteScalar<int?>(slcSql, new { empresa, revenda, contato }, transacao) ?? 0;
        }

        /// <summary>
        /// Adds an OS-level payment line for the advance when the attendance has an OS numbered
        /// above 0 and the item carries solicitations. The service key is the service type followed
        /// by the first listed solicitation without quotes: type E with solicitations '3','7' gives
        /// E3. A line is created only if none exists for that OS, key, origin 'G' and condition; an
        /// existing line is left as it is.
        /// </summary>
        public static void GravaOfiFormaPagamentoOsQrBeltaro(CriaAdiantRetornoQRBeltaroModel CriaAdiantRetornoQRBeltaroDados)
        {
            var ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo();
            var nroOs = new OfiOrdemServicoModulo().ObterNroOs(CriaAdiantRetornoQRBeltaroDados.Empresa,CriaAdiantRetornoQRBeltaroDados.Revenda,CriaAdiantRetornoQRBeltaroDados.Contato,null) ?? 0;

            // When the flag is off, RotinaTrataPgtos passes null solicitations, so nothing is
            // written.
            if (nroOs > 0 && !string.IsNullOrEmpty(CriaAdiantRetornoQRBeltaroDados.SolicitacoesOs))
            {
                var solicitacao = $"{CriaAdiantRetornoQRBeltaroDados.TipoServicoOs.Value}{CriaAdiantRetornoQRBeltaroDados.SolicitacoesOs.Split(",")[0].Replace("'", "")}";
                var ofiFormaPagamentoOs = ofiFormaPagamentoOsModulo.ObterOfiFormaPagamentoOs(CriaAdiantRetornoQRBeltaroDados.Empresa,
                    CriaAdiantRetornoQRBeltaroDados.Revenda, nroOs, solicitacao, 'G', (int)CriaAdiantRetornoQRBeltaroDados.CondicaoAdiantamento);

                int nroDias = ofiFormaPagamentoOsModulo.BuscaNroDiasOfiFormaPagamentoOs(CriaAdiantRetornoQRBeltaroDados.Empresa,
                    CriaAdiantRetornoQRBeltaroDados.Revenda, nroOs, solicitacao, 'G', (int)CriaAdiantRetornoQRBeltaroDados.CondicaoAdiantamento);

                if (ofiFormaPagamentoOs == null)
                {
                    // Only a new line takes NroDias one above the value
                    // BuscaNroDiasOfiFormaPagamentoOs returned, together with a 100 percent share.
                    nroDias = nroDias + 1;
                    ofiFormaPagamentoOs = new OfiFormaPagamentoOsModel
                    {
                        Empresa = CriaAdiantRetornoQRBeltaroDados.Empresa,
                        Revenda = CriaAdiantRetornoQRBeltaroDados.Revenda,
                        NroOs = nroOs,
                        TipoServicoOs = solicitacao,
                        Origem = 'G',
                        Condicao = CriaAdiantRetornoQRBeltaroDados.CondicaoAdiantamento,
                        NroDias = nroDias,
                        Valor = (decimal)CriaAdiantRetornoQRBeltaroDados.Valor,
                        Percentual = 100,
                        SolicitacoesOs = CriaAdiantRetornoQRBeltaroDados.SolicitacoesOs
                    };
                    ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(ofiFormaPagamentoOs);
                }
            }
        }


        #endregion

        #region Métodos Payhub e Pagarme
        /// <summary>
        /// Allows a new payment link only for a closed OS, with SITUACAO_LANCAMENTO 'F', whose
        /// service type has no FAT_PAYHUB_CAPA row with an ID_ENVIO for that contato. It returns
        /// true or throws BeltaroParametrosRequestInvalidos.
        /// </summary>
        public bool ValidaGerarLinkPagamento(int empresa, int revenda, long nroOS)
        {
            string sqlValidaGerarLinkSituacaoLancamento = @"SELECT
									os.CONTATO as Contato,
									os.SITUACAO_LANCAMENTO as SituacaoLancamento,
									os.SERVICO_EXTERNO as ServicoExterno,
									os.SERVICO_INTERNO as ServicoInterno,
									os.SERVICO_GARANTIA as ServicoGarantia,
									os.SERVICO_REVISAO as ServicoRevisao,
									os.SITUACAO_FRANQUIA as SituacaoFranquia					
								FROM OFI_ORDEM_SERVICO os
								WHERE os.EMPRESA = :empresa and 
									os.REVENDA = :revenda and 
									os.NRO_OS = :nroOs ";

            var sLcRetornoDadosOrdemServico = DbContext.Obter<OfiOrdemServicoModel>(sqlValidaGerarLinkSituacaoLancamento, new { empresa, revenda, nroOS }, null);

            if (sLcRetornoDadosOrdemServico.SituacaoLancamento != 'F')
                throw new BeltaroParametrosRequestInvalidos("O.S. deve estar fechada para novos lançamentos");
            // The type letter comes from the first service flag that is set, as decided by
            // ObtemTipoServicoOS. An OS with no flag set gives an empty type.
            string tipo = ObtemTipoServicoOS(sLcRetornoDadosOrdemServico);

            string sqlObtemRegistroCapa = @"SELECT p.ID_ENVIO
											FROM FAT_PAYHUB_CAPA p
											WHERE p.EMPRESA = :empresa AND
												  p.REVENDA = :revenda AND 
												  p.CONTATO = :contato AND
												  p.TIPO = :tipoServicoOS ";

            // A capa row whose ID_ENVIO is null or empty does not count as a generated link.
            if (!string.IsNullOrEmpty(DbContext.ObterScalar<string>(sqlObtemRegistroCapa, new { empresa, revenda, sLcRetornoDadosOrdemServico.Contato, tipoServicoOS = tipo })))
                throw new BeltaroParametrosRequestInvalidos("Atendimento já foi gerado link de pagamento.");


            return true;
        }

        

        /// <summary>
        /// Checks that the OS's contato has at least one open pre-checkout capa, meaning SITUACAO
        /// is not 'F' and REQUEST_ID is 'PRE'. It throws if there is none and returns nothing
        /// otherwise.
        /// </summary>
        public void ConsultaLinkPagamento(int empresa, int revenda, long nroOS)
        {
            string slcSelect = @"SELECT
										os.CONTATO as Contato,
										os.SITUACAO_LANCAMENTO as SituacaoLancamento,
										os.SERVICO_EXTERNO as ServicoExterno,
										os.SERVICO_INTERNO as ServicoInterno,
										os.SERVICO_GARANTIA as ServicoGarantia,
										os.SERVICO_REVISAO as ServicoRevisao,
										os.SITUACAO_FRANQUIA as SituacaoFranquia					
									FROM OFI_ORDEM_SERVICO os
									WHERE os.EMPRESA = :empresa and 
										os.REVENDA = :revenda and 
										os.NRO_OS = :nroOs 
            ";
            var os = DbContext.Obter<OfiOrdemServicoModel>(slcSelect, new { empresa, revenda, nroOS });

            var slcSelectCapa = $@"SELECT
										COALESCE(COUNT(fpc.CONTATO),0) as quantidade
									FROM FAT_PAYHUB_CAPA fpc 
									WHERE fpc.EMPRESA = :empresa AND
										  fpc.REVENDA = :revenda AND
										  fpc.CONTATO = :contato AND
										  fpc.SITUACAO <> 'F' AND
										  fpc.REQUEST_ID = 'PRE' ";

            // The count is 0 when no open capa exists, and the method then throws.
            if (DbContext.ObterScalar<int>(slcSelectCapa, new { empresa, revenda, os.Contato }) <= 0)
                throw new BeltaroParametrosRequestInvalidos("Não foi gerado Link de pagamento.");

            new FuncoesGerais().UtilizaPayHub(empresa, revenda);

        }
        /// <summary>
        /// False only for a negative total; zero and positive totals pass.
        /// </summary>
        public static bool ValidaValorNegativo(OfiFormaPagamentoOnlineRequest request)
        {
            if (request.ValorTotal < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the OS service flags to one letter by fixed priority: external E, internal I,
        /// warranty G, revision R, franchise F. Example: an OS with both the internal and warranty
        /// flags set yields I. With no flag set the result is an empty string.
        /// </summary>
        private static string ObtemTipoServicoOS(OfiOrdemServicoModel ordemServico)
        {
            if (ordemServico.ServicoExterno == 1) { return "E"; } /*serviço externo*/
            else if (ordemServico.ServicoInterno == 1) { return "I"; }/*serviço interno*/
            else if (ordemServico.ServicoGarantia == 1) { return "G"; }/*serviço garantia*/
            else if (ordemServico.ServicoRevisao == 1) { return "R"; }/*serviço revisao*/
            else if (ordemServico.SituacaoFranquia == 1) { return "F"; }/*serviço Franquia*/
            return "";
        }

        #region Busca Pgto Payhub

        /// <summary>
        /// Checks every link payment of an attendance. It requires an open pre-checkout capa, reads
        /// which side is enabled, then walks each service type in TiposServicoOS. The messages
        /// gathered along the way decide the outcome: with none it returns true, and any message,
        /// approval ones included, is thrown as AlreadyReported with an OK dialog.
        /// </summary>
        public bool BuscaPagamentoPayHub(BuscaPagamentoPayHubModel dados)
        {

            RotinaTestarExisteLinkPgto(dados);

            var buscaPgtoPayHubCtrl = new BuscaPagamentoPayHubCtrlModel();
            FuncoesGerais funcoesGerais = new FuncoesGerais();
             // When both flags are true, the UtilizaPayHub side takes precedence in
             // RotinaProcessaOrderNumber, in Valida and in the sorting of RotinaObterNumberList.
             buscaPgtoPayHubCtrl.UtilizaPayHub = funcoesGerais.UtilizaPayHub(dados.Empresa, dados.Revenda);
             buscaPgtoPayHubCtrl.UtilizaPagarme = funcoesGerais.UtilizaPagarme(dados.Empresa, dados.Revenda);
            
            ExceptionList exception = new ExceptionList();
            RotinaBuscaPgtoPayHub(dados, buscaPgtoPayHubCtrl, exception);

            string message = exception.GetMessages();

            if (string.IsNullOrEmpty(message))
                return true;

            BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.DialogoOk(message);
            throw new BeltaroException("Operação necessita de confirmação", "", null, (int)System.Net.HttpStatusCode.AlreadyReported, "", dialogo);
        }

        public byte[] RelatorioQrBeltaro(RelatorioQrBeltaroCupomModel relatorioQr)
        {
            var modelo = new RelatorioQrBeltaroCupomModel();
            modelo.Nome = relatorioQr.Nome;
            modelo.Valor = relatorioQr.Valor;
            modelo.QrCode = new QrCode().GenerarQrCodeBase64(relatorioQr.QrCode);

            return new RelatorioQrBeltaroCupomModulo(modelo).GeraRelatorio();
        }

        private void RotinaBuscaPgtoPayHub(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception)
        {
            foreach (char tiposServicoOS in dados.TiposServicoOS)
            {
                if (tiposServicoOS != ' ')
                {
                    try
                    {
                        // OrderNumber is kept on the shared control object, where Valida reads it
                        // in RotinaTrataPgtoEncontrado.
                        buscaPgtoPayHubCtrl.OrderNumber = RotinaObterOrderNumber(dados, tiposServicoOS);

                        if (!string.IsNullOrEmpty(buscaPgtoPayHubCtrl.OrderNumber))
                        {
                            RotinaTrataPgtoEncontrado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException(ex.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
                    }
                }

            }
        }

        /// <summary>
        /// Checks that the stored order number matches the enabled side, unless TipoAut is 'A',
        /// then processes every unsettled return id for this type. A true result, which only the
        /// UtilizaPayHub path gives on approval, leaves the loop before the e-mail step for that
        /// id. Otherwise, when the consultation set UtilizaLinkDePagamento and the id ended
        /// approved or rejected, the customer is e-mailed.
        /// </summary>
        private void RotinaTrataPgtoEncontrado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS)
        {
            if (!Valida(buscaPgtoPayHubCtrl.OrderNumber, buscaPgtoPayHubCtrl.UtilizaPayHub, buscaPgtoPayHubCtrl.UtilizaPagarme)
                && dados.TipoAut != 'A')
                throw new BeltaroException("Verifique se o portal utilizado (Payhub ou Pagarme) é igual ao tipo desse pagamento.");

            // On the UtilizaPayHub side the return ids come sorted by descending number; see
            // RotinaObterNumberList.
            List<string> OrderNumberList = RotinaObterNumberList(dados, buscaPgtoPayHubCtrl, tiposServicoOS);

            foreach (string item in OrderNumberList)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    if (RotinaProcessaOrderNumber(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, item))
                        break;

                    if (buscaPgtoPayHubCtrl.UtilizaLinkDePagamento)
                    {
                        if (buscaPgtoPayHubCtrl.PagamentoAprovado || buscaPgtoPayHubCtrl.PagamentoReprovado)
                        {
                            RotinaEnviarEmail(dados, buscaPgtoPayHubCtrl, tiposServicoOS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the per-order approval mark, stores the current type on the control object for
        /// the messages, and dispatches to one side, with UtilizaPayHub taking precedence. Only an
        /// approved UtilizaPayHub result returns true; the UtilizaPagarme path always yields false,
        /// so its loop runs over every id.
        /// </summary>
        private bool RotinaProcessaOrderNumber(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, string orderNumber)
        {
            buscaPgtoPayHubCtrl.AchouPagamentoAprovado = false;
            buscaPgtoPayHubCtrl.TiposServicoOS = tiposServicoOS;

            if (buscaPgtoPayHubCtrl.UtilizaPayHub)
            {
                if (RotinaUtilizaPayHub(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, orderNumber))
                    return true;
            }
            else if (buscaPgtoPayHubCtrl.UtilizaPagarme)
            {
                RotinaUtilizaPagarMe(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, orderNumber);
            }
            return false;
        }

        /// <summary>
        /// Queries the order and branches on its status; sLcRetorno and oEnvio refer to the same
        /// response object. The branch order matters. An order exactly PROCESSED with an AUTHORIZED
        /// or CAPTURED transaction goes to approval, and one with any other transaction status goes
        /// to the fraud, rejection and cancellation checks. Otherwise substring tests send
        /// PROCESSED plus REJECT, or NOT_AUTHORIZED plus FAILED, to rejection, any other FAILED to
        /// failure, and everything else to not yet processed.
        /// </summary>
        private bool RotinaUtilizaPayHub(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, string orderNumber)
        {
            RotinaPayHubInicializandoConsulta(dados, buscaPgtoPayHubCtrl, tiposServicoOS, orderNumber, out TPayConsultaPagamentoModel sLcRetorno, out TPayConsultaPagamentoModel oEnvio);


            // An exact comparison, so this branch is not taken for an order status that only
            // contains PROCESSED; that case reaches the substring test below.
            if (oEnvio.StatusDoPedido == "PROCESSED")
            {
                if (oEnvio.StatusDaTransacao == "AUTHORIZED" || oEnvio.StatusDaTransacao == "CAPTURED")
                {
                    if (RotinaPayHubAutorizado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, orderNumber, oEnvio))
                        return true;
                }
                else
                {
                    RotinaPayHubOutrosCasos(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, sLcRetorno, oEnvio);
                }
            }

            else if (((sLcRetorno.StatusDoPedido.Contains("PROCESSED") && sLcRetorno.StatusDaTransacao.Contains("REJECT"))
                || (sLcRetorno.StatusDoPedido.Contains("NOT_AUTHORIZED") && sLcRetorno.StatusDaTransacao.Contains("FAILED"))))
            {
                RotinaPayHubRejeitado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }

            else if (sLcRetorno.StatusDoPedido.Contains("FAILED"))
            {
                RotinaPayHubFalha(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }
            else
            {
                RotinaPayHubAindaNaoProcessado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }

            return false;
        }


        /// <summary>
        /// Loads the amount, NSU, authorization code and installments from the payer transactions,
        /// then requires a positive amount and both codes before creating the card advance; without
        /// them it returns false with no message or log. On success it logs the approval, closes
        /// the capa with status 'A', sets StatusPagamento 1 and returns true. If the advance fails,
        /// it logs an integration error and returns false.
        /// </summary>
        private bool RotinaPayHubAutorizado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, string orderNumber, TPayConsultaPagamentoModel oEnvio)
        {
            RotinaPayHubInicializa(buscaPgtoPayHubCtrl, oEnvio);

            if (buscaPgtoPayHubCtrl.Amount > 0 && !string.IsNullOrEmpty(buscaPgtoPayHubCtrl.Nsu) && !string.IsNullOrEmpty(buscaPgtoPayHubCtrl.AuthorizationCode))
            {
                if (new MundiPaggModulo().CriaAdiantamentoCartao(CriaDadosAdiantamentoEnvio(dados, buscaPgtoPayHubCtrl, tiposServicoOS, orderNumber, oEnvio)))
                {
                    // The service type letter is appended with no separator, so type E ends the
                    // text with operadoraE.
                    string message = "Pagamento autorizado pela operadora" + buscaPgtoPayHubCtrl.TiposServicoOS;
                    exception.AddMessage(message);

                    GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

                    AtualizaPay(CriaDadosAtualizaPayPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, "A"));

                    buscaPgtoPayHubCtrl.StatusPagamento = 1;
                   
                    buscaPgtoPayHubCtrl.PagamentoAprovado = true;

                    return true;
                }
                else
                {
                    RotinaPayHubPgtoErro(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
                }
            }

            return false;
        }

        /// <summary>
        /// Log record for the UtilizaPayHub side. RequestId comes from the response when
        /// UtilizaPayHub is on and from the control object otherwise, and the merchant order id is
        /// the returned identifier. IsPayhub is left at the model's default, and GravaId reads it
        /// to choose between MerchantOrderId and RetornoId.
        /// </summary>
        private static DTO.Requests.Financeiro.GravaIdModel CriaGravaDadosPayHub(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio, string message)
        {
            return new DTO.Requests.Financeiro.GravaIdModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                Usuario = dados.Usuario,
                Valor = (double)buscaPgtoPayHubCtrl.Amount,
                RequestId = buscaPgtoPayHubCtrl.UtilizaPayHub ? oEnvio.IdRequisicao : buscaPgtoPayHubCtrl.RequestId,
                Descricao = message,
                MerchantOrderId = oEnvio.IdOrdemMercante,
                RetornoId = null,
                Tipo = tiposServicoOS
            };
        }

        /// <summary>
        /// Common part of the card advance request: Installments is cast to int and Amount
        /// converted to double, while origin 'P', the type letter and the empty solicitations are
        /// fixed. The two builders below add the side-specific MerchantOrderId and RequestId.
        /// </summary>
        private static DTO.Requests.Financeiro.CriaAdiantamentoCartaoModel CriaDadosAdiantamentoBase(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, string orderNumber)
        {
            return new DTO.Requests.Financeiro.CriaAdiantamentoCartaoModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                NroOs = dados.NroOs,
                ClienteEmissaoNF = dados.ClienteEmissaoNF,
                Usuario = dados.Usuario,
                Departamento = dados.Departamento,
                Parcelas = (int)buscaPgtoPayHubCtrl.Installments,
                Valor = Convert.ToDouble(buscaPgtoPayHubCtrl.Amount),
                Nsu = buscaPgtoPayHubCtrl.Nsu,
                Autorizacao = buscaPgtoPayHubCtrl.AuthorizationCode,
                TipoOs = tiposServicoOS.ToString(),
                IDRetorno = orderNumber,
                Tipo = "P",
                SolicitacoesOs = ""
            };
        }

        /// <summary>
        /// UtilizaPayHub variant: both ids come from the consultation response.
        /// </summary>
        private static DTO.Requests.Financeiro.CriaAdiantamentoCartaoModel CriaDadosAdiantamentoEnvio(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, string orderNumber, TPayConsultaPagamentoModel oEnvio)
        {
            var dadosAdiantamento = CriaDadosAdiantamentoBase(dados, buscaPgtoPayHubCtrl, tiposServicoOS, orderNumber);
            dadosAdiantamento.MerchantOrderId = oEnvio.IdOrdemMercante;
            dadosAdiantamento.RequestId = oEnvio.IdRequisicao;
            return dadosAdiantamento;
        }

        /// <summary>
        /// UtilizaPagarme variant: the merchant order id is the order's Id, and RequestId is the
        /// gateway id that RotinaPagarMeInicializa saved.
        /// </summary>
        private static DTO.Requests.Financeiro.CriaAdiantamentoCartaoModel CriaDadosAdiantamentoRetorno(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, string orderNumber,ResponsePedidoMundipagg oRetorno)
        {
            var data = CriaDadosAdiantamentoBase(dados, buscaPgtoPayHubCtrl, tiposServicoOS, orderNumber);
            data.MerchantOrderId = oRetorno.Id;
            data.RequestId = buscaPgtoPayHubCtrl.RequestId;
            return data;
        }

        #region Private

        /// <summary>
        /// Prepares and runs one order consultation: it reads the revenda's connection data,
        /// authenticates to get a token, and queries the order by number at UrlBusca, sending the
        /// contato as NumeroOS. It also marks the control object as using payment links, which
        /// enables the e-mail step, and clears the approved and rejected marks and the payer status
        /// so results from a previous id do not carry over.
        /// </summary>
        private static void RotinaPayHubInicializandoConsulta(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, string orderNumber, out TPayConsultaPagamentoModel sLcRetorno, out TPayConsultaPagamentoModel oEnvio)
        {
            var oIdentificaAtendimento = new DadosIdentificacaoAtendimentoModel()
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda
            };

            var oStatusEnvioPayhub = new StatusEnvioPayhubModel()
            {
                NumeroOS = dados.Contato,
                TipoServicoOS = tiposServicoOS.ToString(),
                Status = "Inicializando consulta de pagamento"
            };

            var sLcDadosPayhub = new PecInterfacePayhub().BuscaDadosPayhub(oIdentificaAtendimento);

            buscaPgtoPayHubCtrl.UtilizaLinkDePagamento = true;

            var oToken = new PecInterfacePayhub().BuscaAutenticacaoPayhub(oStatusEnvioPayhub, sLcDadosPayhub);

            var oObterTransacaoAtendimento = new ConsultaPayhubModel()
            {
                TipoServicoOS = tiposServicoOS.ToString(),
                Contato = dados.Contato
            };

            sLcRetorno = new PecInterfacePayhub().BuscaPagamentoPayhub(oObterTransacaoAtendimento, orderNumber, oToken, sLcDadosPayhub.UrlBusca);
            buscaPgtoPayHubCtrl.PayerTransactionStatus = "";
            oEnvio = sLcRetorno;
            
            buscaPgtoPayHubCtrl.PagamentoAprovado = false;
            buscaPgtoPayHubCtrl.PagamentoReprovado = false;
        }

        /// <summary>
        /// Sorts a processed order whose transaction was not authorized, checked in this order:
        /// UNDER_INVESTIGATION means fraud analysis; a transaction whose type contains
        /// risk-analysys together with any transaction containing REJECT means fraud rejection; a
        /// REJECT status means rejection; exactly CANCELED means cancellation. Any other status
        /// records nothing. The two Exists tests may match different transactions.
        /// </summary>
        private void RotinaPayHubOutrosCasos(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel sLcRetorno, TPayConsultaPagamentoModel oEnvio)
        {
            if (sLcRetorno.StatusDaTransacao.Contains("UNDER_INVESTIGATION"))
            {
                RotinaPayHubAnaliseFraude(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }
            else if (sLcRetorno.Transacoes.Exists(x => x.TipoTransacao.Contains("risk-analysys"))
                && sLcRetorno.Transacoes.Exists(x => x.StatusDaTransacao.Contains("REJECT")))
            {
                RotinaPayHubRiscoFraude(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }
            else if (sLcRetorno.StatusDaTransacao.Contains("REJECT"))
            {
                RotinaPayHubRejeitado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }
            else if (oEnvio.StatusDaTransacao == "CANCELED")
            {
                RotinaPayHubCancelado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oEnvio);
            }
        }

        /// <summary>
        /// Copies payer transaction data onto the control object; with several payer entries the
        /// last one wins. Amounts arrive in cents, so 12345 becomes 123.45, and a null value stays
        /// 0.
        /// </summary>
        private static void RotinaPayHubInicializa(BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, TPayConsultaPagamentoModel oEnvio)
        {
            foreach (var item in oEnvio.Transacoes.Where(item => item.TipoTransacao.Equals("payer")))
            {
                buscaPgtoPayHubCtrl.Installments = item.NumeroDeParcelas;
                buscaPgtoPayHubCtrl.Nsu = item.Nsu;
                buscaPgtoPayHubCtrl.Amount = (decimal)(item.ValorPagamento ?? 0);
                if (buscaPgtoPayHubCtrl.Amount > 0)
                {
                    buscaPgtoPayHubCtrl.Amount = buscaPgtoPayHubCtrl.Amount / 100;
                }
                buscaPgtoPayHubCtrl.PayerTransactionStatus = item.StatusDeAutorizacao;
                buscaPgtoPayHubCtrl.AuthorizationCode = item.CodigoAutorizacao;
            }
        }
        #endregion

        #endregion

        #region Busca Pgto Pagarme
        /// <summary>
        /// Reads the order through MundiPaggModulo and branches on its status in upper case: PAID,
        /// FAILED, PENDING, and anything else treated as cancelled. A null order records nothing
        /// and leaves both marks false.
        /// </summary>
        private void RotinaUtilizaPagarMe(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, string orderNumber)
        {

            buscaPgtoPayHubCtrl.PagamentoAprovado = false;
            buscaPgtoPayHubCtrl.PagamentoReprovado = false;

            var oRetorno = new MundiPaggModulo().ObterPedidoMundipagg(dados.Empresa, dados.Revenda, orderNumber);

            if (oRetorno != null)
            {
                if (oRetorno.Situacao.ToUpper() == "PAID") { RotinaPagarMePago(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, orderNumber, oRetorno); }
                else if (oRetorno.Situacao.ToUpper() == "FAILED") { RotinaPagarMeFalhaPgto(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oRetorno); }
                else if (oRetorno.Situacao.ToUpper() == "PENDING") { RotinaPagarMePendente(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oRetorno); }
                else RotinaPagarMeCancelado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oRetorno);

            }
        }

        /// <summary>
        /// Logs the cancellation only when this order has not been seen approved since
        /// AchouPagamentoAprovado was last reset at the start of RotinaProcessaOrderNumber. It adds
        /// the message a second time when TipoAut is not 'A', then sets StatusPagamento 5 and the
        /// rejection mark.
        /// </summary>
        private void RotinaPagarMeCancelado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, ResponsePedidoMundipagg oRetorno)
        {
            if (!buscaPgtoPayHubCtrl.AchouPagamentoAprovado)
            {
                string message = "Pagamento via Pagar.me cancelado.";
                exception.AddMessage(message);
                GravaId(CriaGravaDadosPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, message));
            }
            if (dados.TipoAut != 'A')
                exception.AddMessage("Pagamento via Pagar.me cancelado");

            buscaPgtoPayHubCtrl.StatusPagamento = 5;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;
        }

        /// <summary>
        /// Same pattern as the cancellation, but with StatusPagamento 6.
        /// </summary>
        private void RotinaPagarMeFalhaPgto(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, ResponsePedidoMundipagg oRetorno)
        {
            if (!buscaPgtoPayHubCtrl.AchouPagamentoAprovado)
            {
                string message = "Falha no pagamento via Pagar.me.";
                exception.AddMessage(message);
                GravaId(CriaGravaDadosPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, message));
            }
            if (dados.TipoAut != 'A')
                exception.AddMessage("Falha no pagamento via Pagar.me.");

            buscaPgtoPayHubCtrl.StatusPagamento = 6;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;
        }

        /// <summary>
        /// Loads the paid charge data, then creates the card advance only when the amount, NSU and
        /// authorization code are all present. Whether the advance succeeds or fails, the order
        /// counts as found approved and gets an approval message. StatusPagamento 1 and the
        /// approved mark are set even when the data was incomplete and nothing was created.
        /// </summary>
        private void RotinaPagarMePago(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, string orderNumber, ResponsePedidoMundipagg oRetorno)
        {
            RotinaPagarMeInicializa(buscaPgtoPayHubCtrl, oRetorno);

            if (buscaPgtoPayHubCtrl.Amount > 0 && !string.IsNullOrEmpty(buscaPgtoPayHubCtrl.Nsu) && !string.IsNullOrEmpty(buscaPgtoPayHubCtrl.AuthorizationCode))
            {
                if (new MundiPaggModulo().CriaAdiantamentoCartao(CriaDadosAdiantamentoRetorno(dados, buscaPgtoPayHubCtrl, tiposServicoOS, orderNumber, oRetorno)))
                {
                    RotinaPagarMeAutorizado(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oRetorno);
                }
                else
                {
                    RotinaPagarMeFalhaIntegFin(dados, buscaPgtoPayHubCtrl, exception, tiposServicoOS, oRetorno);
                }

                buscaPgtoPayHubCtrl.AchouPagamentoAprovado = true;
                exception.AddMessage("Pagamento via Pagar.me aprovado.");
            }

            buscaPgtoPayHubCtrl.StatusPagamento = 1;
            buscaPgtoPayHubCtrl.PagamentoAprovado = true;
        }

        /// <summary>
        /// A pending order is always logged. The second message is skipped for automatic runs and
        /// once an approval was seen. No status or mark changes, so no e-mail follows.
        /// </summary>
        private void RotinaPagarMePendente(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, ResponsePedidoMundipagg oRetorno)
        {
            string message = "Pagamento via Pagar.me está pendente.";
            exception.AddMessage(message);
            GravaId(CriaGravaDadosPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, message));
            if (dados.TipoAut != 'A' && !buscaPgtoPayHubCtrl.AchouPagamentoAprovado)
                exception.AddMessage("Pagamento via Pagar.me está pendente.");
        }

        /// <summary>
        /// Logs a failed financial integration; the status marks stay as the caller sets them.
        /// </summary>
        private void RotinaPagarMeFalhaIntegFin(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, ResponsePedidoMundipagg oRetorno)
        {
            string message = "Erro ao gerar integração financeira/contabil";
            exception.AddMessage(message);
            GravaId(CriaGravaDadosPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, message));
        }

        /// <summary>
        /// Logs the approval and closes the capa with status 'A', storing the order Id as ID_ENVIO.
        /// </summary>
        private void RotinaPagarMeAutorizado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, ResponsePedidoMundipagg oRetorno)
        {
            string message = "Pagamento autorizado pela operadora";
            exception.AddMessage(message);

            GravaId(CriaGravaDadosPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, message));

            AtualizaPay(CriaDadosAtualizaPayPagarMe(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oRetorno, "A"));
        }

        /// <summary>
        /// Common part of every capa update: situation 'F', which takes the capa out of the open
        /// pre-checkout queries in this class, plus the current amount and user.
        /// </summary>
        private static DTO.Requests.Financeiro.AtualizaPay2Model CriaDadosAtualizaPayBase(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS)
        {
            return new DTO.Requests.Financeiro.AtualizaPay2Model
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                Tipo = tiposServicoOS.ToString(),
                Situacao = "F",
                Usuario = dados.Usuario,
                ValPagamento = buscaPgtoPayHubCtrl.Amount
            };
        }

        /// <summary>
        /// UtilizaPayHub variant: MerchantOrderId is set and RetornoId cleared, while IsPayhub
        /// stays at the model default.
        /// </summary>
        private static DTO.Requests.Financeiro.AtualizaPay2Model CriaDadosAtualizaPayPayHub(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio, string status)
        {
            var modelo = CriaDadosAtualizaPayBase(dados, buscaPgtoPayHubCtrl, tiposServicoOS);
            modelo.Status = status;
            modelo.MerchantOrderId = oEnvio.IdOrdemMercante;
            modelo.RetornoId = null;
            return modelo;
        }

        /// <summary>
        /// UtilizaPagarme variant: RetornoId carries the order Id and IsPayhub is false, so
        /// AtualizaPay writes the order Id to ID_ENVIO.
        /// </summary>
        private static DTO.Requests.Financeiro.AtualizaPay2Model CriaDadosAtualizaPayPagarMe(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, ResponsePedidoMundipagg oRetorno, string status)
        {
            var modelo = CriaDadosAtualizaPayBase(dados, buscaPgtoPayHubCtrl, tiposServicoOS);
            modelo.Status = status;
            modelo.MerchantOrderId = null;
            modelo.RetornoId = oRetorno.Id;
            modelo.IsPayhub = false;
            return modelo;
        }

        /// <summary>
        /// UtilizaPagarme log record: RetornoId is the order Id and IsPayhub is false, so GravaId
        /// stores it as ID_RETORNO. RequestId is the gateway id, which only RotinaPagarMeInicializa
        /// sets.
        /// </summary>
        private static DTO.Requests.Financeiro.GravaIdModel CriaGravaDadosPagarMe(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS, ResponsePedidoMundipagg oRetorno, string message)
        {
            return new DTO.Requests.Financeiro.GravaIdModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Contato = dados.Contato,
                Usuario = dados.Usuario,
                Valor = (double)buscaPgtoPayHubCtrl.Amount,
                RequestId = buscaPgtoPayHubCtrl.RequestId,
                Descricao = message,
                MerchantOrderId = null,
                RetornoId = oRetorno.Id,
                Tipo = tiposServicoOS,
                IsPayhub = false
            };
        }

        #region Private
        /// <summary>
        /// Copies data from each PAID charge; with several, the last one wins. Values are in cents,
        /// so 5000 becomes 50.00. Charges in other states leave the control object unchanged.
        /// </summary>
        private static void RotinaPagarMeInicializa(BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ResponsePedidoMundipagg oRetorno)
        {
            foreach (var item in oRetorno.Cobranca)
            {
                if (item.Situacao.ToUpper() == "PAID")
                {
                    buscaPgtoPayHubCtrl.Installments = item.UltimaTransacao.Parcelas;
                    buscaPgtoPayHubCtrl.Nsu = item.UltimaTransacao.NsuAdquirente;
                    buscaPgtoPayHubCtrl.Amount = (decimal)item.Valor / 100;
                    buscaPgtoPayHubCtrl.AuthorizationCode = item.UltimaTransacao.CodigoAutenticacaoAdquirente;
                    buscaPgtoPayHubCtrl.RequestId = item.UltimaTransacao.IdGateway;
                }
            }
        }


        /// <summary>
        /// Logs an order that is not yet processed and sets StatusPagamento 7; the message is added
        /// twice for non-automatic runs. Neither mark is set, so no e-mail follows and the capa
        /// stays open.
        /// </summary>
        private void RotinaPayHubAindaNaoProcessado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Pagamento ainda não processado." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);
            
            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            if (dados.TipoAut != 'A') exception.AddMessage(message);

            buscaPgtoPayHubCtrl.StatusPagamento = 7;
        }

        /// <summary>
        /// Logs a failed order with StatusPagamento 6. No mark is set, so the e-mail step is
        /// skipped and the capa stays open.
        /// </summary>
        private void RotinaPayHubFalha(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Falha no pagamento via PAYHUB." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);

            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            buscaPgtoPayHubCtrl.StatusPagamento = 6;
        }

        /// <summary>
        /// Cancelled order: it logs, closes the capa with status 'C', sets StatusPagamento 5 and
        /// sets the rejection mark, which leads to the e-mail.
        /// </summary>
        private void RotinaPayHubCancelado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Pagamento cancelado." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);

            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            AtualizaPay(CriaDadosAtualizaPayPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, "C"));

            buscaPgtoPayHubCtrl.StatusPagamento = 5;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;
        }

        /// <summary>
        /// Rejected order: it closes the capa with status 'R' and sets StatusPagamento 4 together
        /// with the rejection mark.
        /// </summary>
        private void RotinaPayHubRejeitado(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Pagamento rejeitado pela operadora." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);

            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            AtualizaPay(CriaDadosAtualizaPayPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, "R"));

            buscaPgtoPayHubCtrl.StatusPagamento = 4;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;
        }


        /// <summary>
        /// Fraud rejection: the capa also gets status 'R', but StatusPagamento 3 makes the e-mail
        /// mention the fraud risk.
        /// </summary>
        private void RotinaPayHubRiscoFraude(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Pagamento rejeitado pela operadora com risco de fraude." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);

            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            AtualizaPay(CriaDadosAtualizaPayPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, "R"));

            buscaPgtoPayHubCtrl.StatusPagamento = 3;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;
        }

        /// <summary>
        /// Fraud analysis: it logs and sets StatusPagamento 2 with the rejection mark, which
        /// triggers the e-mail, but does not close the capa, so the order is checked again on the
        /// next run.
        /// </summary>
        private void RotinaPayHubAnaliseFraude(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Pagamento em análise de fraude." + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);
            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));

            buscaPgtoPayHubCtrl.StatusPagamento = 2;
            buscaPgtoPayHubCtrl.PagamentoReprovado = true;

        }

        /// <summary>
        /// The advance failed after approval, so it only logs; the capa stays open for the next
        /// run.
        /// </summary>
        private void RotinaPayHubPgtoErro(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, ExceptionList exception, char tiposServicoOS, TPayConsultaPagamentoModel oEnvio)
        {
            string message = "Erro ao gerar integração financeira/contabil" + buscaPgtoPayHubCtrl.TiposServicoOS;
            exception.AddMessage(message);
            GravaId(CriaGravaDadosPayHub(dados, buscaPgtoPayHubCtrl, tiposServicoOS, oEnvio, message));
        }

        /// <summary>
        /// Sends the result e-mail when the revenda allows it, meaning EnviarEmailAprovado is 'S';
        /// once set, the flag stays on the control object for later ids. The addresses come from
        /// the NF client. The text follows StatusPagamento: 1 approved, 2 fraud analysis, 3 fraud
        /// rejection, 4 rejected, 5 cancelled, anything else failure. A reply that is not empty and
        /// lacks the sent confirmation is logged and thrown, and RotinaBuscaPgtoPayHub then rewraps
        /// it.
        /// </summary>
        private void RotinaEnviarEmail(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPgtoPayHubCtrl, char tiposServicoOS)
        {
            var busca = new MundiPaggModulo().PermiteEnvioEmailPayhub(dados.Empresa, dados.Revenda);
            if (busca != null && busca.EnviarEmailAprovado != null && busca.EnviarEmailAprovado == "S")
            {
                buscaPgtoPayHubCtrl.EnviarEmailAprovado = true;
            }

            if (buscaPgtoPayHubCtrl.EnviarEmailAprovado)
            {
                var emailCliente = new FatClienteModulo().ObterDadosContatoCliente(dados.ClienteEmissaoNF);

                if (emailCliente != null)
                {
                    RotinaObtemEmails(emailCliente, out string wLcRetornoEmail, out string sLcEmailCliente);

                    PecInterfacePayhub pecInterfacePayhub = new PecInterfacePayhub();
                    DadosIdentificacaoAtendimentoModel dadosEnviaEmailPayhub = new DadosIdentificacaoAtendimentoModel()
                    {
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda
                    };

                    string status = buscaPgtoPayHubCtrl.StatusPagamento switch
                    {
                        1 => pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Foi Aprovado pela operadora."),

                        2=> pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Está em análise, risco de fraude."),

                        3 => pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Foi rejeitado pela operadora, com risco de fraude."),

                        4 => pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Foi Reprovado pela operadora."),

                        5 => pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Foi cancelado."),

                        _ => pecInterfacePayhub.EnviaEmailPayhub(sLcEmailCliente, "", dadosEnviaEmailPayhub, "R", dados.Contato, "", "Falha no pagamento."),
                    };

                    wLcRetornoEmail = status;

                    if (!string.IsNullOrEmpty(wLcRetornoEmail) && !wLcRetornoEmail.Contains("Email enviado"))
                    {
                        GravaId(new DTO.Requests.Financeiro.GravaIdModel
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Contato = dados.Contato,
                            Usuario = dados.Usuario,
                            Valor = (double)buscaPgtoPayHubCtrl.Amount,
                            RequestId = buscaPgtoPayHubCtrl.RequestId,
                            Descricao = "Erro ao enviar e-mail:[" + wLcRetornoEmail + "]",
                            MerchantOrderId = null,
                            RetornoId = null,
                            Tipo = tiposServicoOS
                        });

                        throw new BeltaroException(wLcRetornoEmail);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the two addresses with a semicolon: both give home;work, only one gives that one,
        /// and none gives an empty string. wLcRetornoEmail is only cleared here.
        /// </summary>
        private static void RotinaObtemEmails(FatClienteDadosContatoModel emailCliente, out string wLcRetornoEmail, out string sLcEmailCliente)
        {
            wLcRetornoEmail = "";
            sLcEmailCliente = "";
            if (!string.IsNullOrEmpty(emailCliente.EMailCasa))
            {
                sLcEmailCliente = emailCliente.EMailCasa;
            }

            if (!string.IsNullOrEmpty(emailCliente.EMailCasa) && !String.IsNullOrEmpty(emailCliente.EMailTrabalho))
            {
                sLcEmailCliente = sLcEmailCliente + ";" + emailCliente.EMailTrabalho;
            }
            else if(!string.IsNullOrEmpty(emailCliente.EMailTrabalho))
            {
                sLcEmailCliente = emailCliente.EMailTrabalho;
            }
        }

        /// <summary>
        /// Order number of the open pre-checkout capa for one service type. The scalar is empty
        /// when there is none, which makes RotinaBuscaPgtoPayHub skip the type.
        /// </summary>
        private string RotinaObterOrderNumber(BuscaPagamentoPayHubModel dados, char tiposServicoOS)
        {
            string slcSqlBuscaOrderNumber = @"select ID_ENVIO
                                from FAT_PAYHUB_CAPA
                                where EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and CONTATO = :Contato
                                  and SITUACAO <> 'F'
                                  and REQUEST_ID = 'PRE' 
                                  and TIPO = :slcTipo";

            return DbContext.ObterScalar<string>(slcSqlBuscaOrderNumber, new { dados.Empresa, dados.Revenda, dados.Contato, slcTipo = tiposServicoOS });
        }

        /// <summary>
        /// Lists the return ids sent for this type that have no FIN_TITULO yet with the same
        /// merchant order id and value, so settled payments are not processed twice. On the
        /// UtilizaPayHub side they are sorted by the number after an underscore, highest first; the
        /// UtilizaPagarme side keeps the database order.
        /// </summary>
        private List<string> RotinaObterNumberList(BuscaPagamentoPayHubModel dados, BuscaPagamentoPayHubCtrlModel buscaPagamentoPayHubCtrl, char tiposServicoOS)
        {
            string sLcComplemento = "";
            string sLcOrderBy = "";
            if (buscaPagamentoPayHubCtrl.UtilizaPayHub)
            {
                if (DbContext.IsOracle())
                {
                    sLcComplemento = "";
                    // Oracle: the number after the third underscore, so A_B_C_42 sorts as 42.
                    sLcOrderBy = " order by cast(substr(FPE.ID_RETORNO,instr(FPE.ID_RETORNO,'_',1,3)+1,length(FPE.ID_RETORNO)) as number(9)) desc";

                }
                else
                {
                    // SQL Server: the number after the first underscore at or after position 7. It
                    // is also selected because SQL Server requires ORDER BY expressions to appear
                    // in the select list when DISTINCT is used.
                    sLcComplemento = ", cast(substring(FPE.ID_RETORNO,charindex('_',FPE.ID_RETORNO,7)+1,len(FPE.ID_RETORNO)) as numeric(9))";
                    sLcOrderBy = " order by cast(substring(FPE.ID_RETORNO,charindex('_',FPE.ID_RETORNO,7)+1,len(FPE.ID_RETORNO)) as numeric(9)) desc";
                }

            }
            else if (buscaPagamentoPayHubCtrl.UtilizaPagarme)
            {
                sLcComplemento = "";
                sLcOrderBy = "";
            }

            string slcSqlBuscaOrderNumberEnvio = @"select DISTINCT FPE.ID_RETORNO " + sLcComplemento + @" 
                                     from FAT_PAYHUB_ENVIO FPE
                                     where FPE.EMPRESA     = :Empresa
                                       and FPE.REVENDA     = :Revenda
                                       and FPE.CONTATO     = :Contato
                                       and FPE.TIPO        = :sLcTipo
                                       and FPE.ID_RETORNO is not null                       
                                       and FPE.HISTORICO   = 'Envio de pagamento'
                                       and not exists (select FT.TITULO
                                                         from FIN_TITULO FT
                                                        where FT.MERCHANT_ORDER_ID = FPE.ID_RETORNO
                                                          and FT.VAL_TITULO = FPE.VAL_PAGAMENTO
                                                          and FT.EMPRESA = FPE.EMPRESA
                                                          and FT.REVENDA = FPE.REVENDA)
                                     " + sLcOrderBy;


            return DbContext.ObterListaScalar<string>(slcSqlBuscaOrderNumberEnvio, new { dados.Empresa, dados.Revenda, dados.Contato, sLcTipo = tiposServicoOS });
        }

        /// <summary>
        /// Throws unless the attendance has at least one open pre-checkout capa; dados itself
        /// supplies the parameters by property name.
        /// </summary>
        private void RotinaTestarExisteLinkPgto(BuscaPagamentoPayHubModel dados)
        {
            string slcSqlExisteRegistroPgto = @"select coalesce(count(CONTATO),0) 
                             from FAT_PAYHUB_CAPA
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and CONTATO = :Contato
                              and SITUACAO <> 'F'
                              and REQUEST_ID = 'PRE' ";

            if ((DbContext.ExecuteScalar<int>(slcSqlExisteRegistroPgto, dados)) <= 0)
                throw new BeltaroParametrosRequestInvalidos("Não foi gerado Link de Pagamento.");
        }

        /// <summary>
        /// Updates the capa rows of one attendance and type with the situation, current time, user,
        /// status and amount. ID_ENVIO is replaced only when the id that matches IsPayhub is
        /// non-empty. Every row matching the key is updated, and errors are rethrown with the
        /// pre-checkout message.
        /// </summary>
        private void AtualizaPay(DTO.Requests.Financeiro.AtualizaPay2Model AtualizaPayDados)
        {
            string slcSqlAtualizaPayHub = @" update FAT_PAYHUB_CAPA 
                                    set SITUACAO = :situacao
                                       ,DTA_ENVIO = :dataEnvio
                                       ,USUARIO_ENVIO = :usuario
                                       ,STATUS = :status ";

            if (AtualizaPayDados.IsPayhub)
            {
                slcSqlAtualizaPayHub +=
                                      (!string.IsNullOrEmpty(AtualizaPayDados.MerchantOrderId) ? " ,ID_ENVIO = :merchantOrderId" : "");
            }
            else
            {
                slcSqlAtualizaPayHub +=
                                      (!string.IsNullOrEmpty(AtualizaPayDados.RetornoId) ? " ,ID_ENVIO = :retornoId " : "");
            }


            slcSqlAtualizaPayHub += @" ,VAL_PAGAMENTO = :valPagamento
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and CONTATO = :contato
                      and TIPO = :tipo ";

            try
            {
                DbContext.Execute(slcSqlAtualizaPayHub, new
                {
                    AtualizaPayDados.Empresa,
                    AtualizaPayDados.Revenda,
                    AtualizaPayDados.Contato,
                    AtualizaPayDados.Tipo,
                    AtualizaPayDados.Status,
                    AtualizaPayDados.Situacao,
                    usuario = AtualizaPayDados.Usuario,
                    AtualizaPayDados.ValPagamento,
                    AtualizaPayDados.MerchantOrderId,
                    AtualizaPayDados.RetornoId,
                    dataEnvio = DateTime.Now
                });
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gravar registro de envio de Pré-Checkout. " + ex.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Appends a log row to FAT_PAYHUB_ENVIO. SEQUENCIA is one above the highest for the same
        /// attendance and type and is computed inside the insert: with rows 1 to 4, the new row
        /// gets 5. ID_RETORNO is the id that matches IsPayhub; when that id is empty, the text null
        /// is bound instead of a database NULL. The description passes through Truncate with 200
        /// before binding.
        /// </summary>
        private void GravaId(DTO.Requests.Financeiro.GravaIdModel GravaIdDados)
        {
            string idRetorno = "";
            if (GravaIdDados.IsPayhub)
            {
                idRetorno =  !string.IsNullOrEmpty(GravaIdDados.MerchantOrderId) ? GravaIdDados.MerchantOrderId : "null";
            }
            else
            {
                idRetorno = !string.IsNullOrEmpty(GravaIdDados.RetornoId) ? GravaIdDados.RetornoId : "null";
            }


            string slcSqlGravaIdEnvio = @"insert into FAT_PAYHUB_ENVIO (EMPRESA,
                                                          REVENDA,
                                                          CONTATO,
                                                          TIPO,
                                                          SEQUENCIA,
                                                          OPERACAO,
                                                          HISTORICO,
                                                          USUARIO,
                                                          DTA_OCORRENCIA,
                                                          VAL_PAGAMENTO,
                                                          REQUEST_ID,
                                                          URL_PAGTO,
                                                          EMAIL_ENVIO,
                                                          VALIDADE,
                                                          ID_RETORNO)
                                                    values
                                                         (:empresa,
                                                          :revenda,
                                                          :contato,
                                                          :tipo,
                                                          (SELECT COALESCE(MAX(C.SEQUENCIA),0)+1 
                                                             FROM FAT_PAYHUB_ENVIO C 
                                                            WHERE C.EMPRESA = :empresa AND C.REVENDA = :revenda AND C.CONTATO = :contato AND C.TIPO = :tipo
                                                          ),
                                                          :operacao,
                                                          :descricao,
                                                          :usuario,
                                                          :dtaOcorrencia,
                                                          :valor,
                                                          :requestId,
                                                          NULL,
                                                          NULL,
                                                          NULL,
                                                          :idRetorno)";


            try
            {
                DbContext.Execute(slcSqlGravaIdEnvio, new
                {
                    GravaIdDados.Empresa,
                    GravaIdDados.Revenda,
                    GravaIdDados.Contato,
                    GravaIdDados.Tipo,
                    GravaIdDados.Operacao,
                    descricao = GravaIdDados.Descricao.Truncate(200),
                    usuario = GravaIdDados.Usuario,
                    DtaOcorrencia = DateTime.Now,
                    GravaIdDados.Valor,
                    GravaIdDados.RequestId,
                    IdRetorno = idRetorno
                });
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gravar registro de envio de Pré-Checkout. " + ex.Message, null, System.Net.HttpStatusCode.PreconditionFailed);
            }

        }

        /// <summary>
        /// Checks the order number against the enabled side: under UtilizaPayHub it must not start
        /// with or, and under UtilizaPagarme it must. With neither side enabled the result is
        /// false. The prefix is taken with Substring, which throws for an order number shorter than
        /// two characters.
        /// </summary>
        private static bool Valida(string order, bool payhub, bool pagarme)
        {
            var result = false;
            if (payhub)
            {
                result = (order.Substring(0, "or".Length) != "or");
            }
            else
            {
                if (pagarme)
                {
                    result = (order.Substring(0, "or".Length) == "or");
                }
            }
            return result;
        }

        #endregion

        #endregion

        #endregion

    }
}

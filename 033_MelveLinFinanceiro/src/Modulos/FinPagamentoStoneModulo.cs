/*
 * Records bill payments created through an open-banking service against payable titles, and later
 * settles those titles once the service reports them finished. Creation runs through
 * CriaMultiplosPagamentos or CriaArmazenaBanco, which create the payment remotely and store its id
 * and status in FIN_PAGAMENTO_STONE. Settlement runs through ProcessaPagamentos or
 * ProcessaPagamento into ExecutaPagamentoTitulo. That method finds the title and its balance with
 * ExisteTitulo, then writes a payment row, a bank entry and a history row in one transaction,
 * posts accounting and marks the title. The private counters record the last numbers written, so
 * DesfazLancamentoBanco and DesfazPagamentoTitulo can delete exactly those rows when a later step
 * fails. CriaAdiantamento separately turns an incoming PIX entry into a receivable advance.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// The fields below hold the state of the settlement run in progress and are overwritten by
    /// every entry point. An instance should therefore carry one run at a time, or the undo methods
    /// would delete rows written by another run.
    /// </summary>
    public class FinPagamentoStoneModulo : BaseModulo
    {
        /// <summary>
        /// Branch used for the bank entry, the history row and accounting. It is set from the
        /// request, and ExisteTitulo replaces it with the title's own branch whenever
        /// BaixaRevendaTitulo is true.
        /// </summary>
        private int RevendaPagamento;
        /// <summary>
        /// Receives the found title's client code as text in ExecutaPagamentoTitulo, and only when
        /// that code is not 0.
        /// </summary>
        private string spvCliCodForn;
        /// <summary>
        /// Bank account code from the request. It is used for the cross-reference lookup, the BANCO
        /// column of the payment row and the bank entry.
        /// </summary>
        private int _banco;
        /// <summary>
        /// Sequence written to NRO_LANCAMENTO of FIN_HISTORICO_TITULO. It is incremented only after
        /// a history insert succeeds, so the last written number is always this value minus one.
        /// For example, it starts at 1, the first insert writes 1 and leaves 2, and
        /// DesfazLancamentoBanco deletes number 1.
        /// </summary>
        private int _historicoLancamento = 1;
        /// <summary>
        /// The four "ultimo" fields use -1 to mean that nothing has been written yet. The undo
        /// methods test for -1 and skip their deletes, so undoing before any insert does nothing.
        /// </summary>
        private int _ultimaOperacaoTitulo = -1;
        private int _ultimaOperacaoBanco = -1;
        /// <summary>
        /// Number taken from FIN_TITULO.LANCA_BANCO for the bank entry; DesfazLancamentoBanco
        /// deletes by it.
        /// </summary>
        private int _ultimoLancamentoBanco = -1;
        /// <summary>
        /// NRO_PAGAMENTO of the payment row written in the current item, passed to
        /// DesfazPagamentoTitulo on failure.
        /// </summary>
        private int _ultimoNumeroPagamento = -1;
        /// <summary>
        /// Column aliases match FinPagamentoStoneModel property names so the mapper fills the
        /// model. The constant 'B' marks rows coming from the bill payment table. The text ends
        /// without a WHERE so callers append their own.
        /// </summary>
        private readonly string _select = @"SELECT EMPRESA AS Empresa,
                                   REVENDA AS Revenda,
                                   TITULO AS Titulo,
                                   DUPLICATA AS Duplicata,  
                                   CLIENTE AS Cliente,
                                   TIPO AS Tipo,
                                   ID_PAGAMENTO AS IdPagamento,
                                   STATUS_PAGAMENTO AS StatusPagamento,
                                   CODIGO_DE_BARRAS AS CodigoDeBarras,
                                   DTA_AGENDAMENTO AS DataAgendamento,
                                   'B' AS TipoPagamento
                                   FROM FIN_PAGAMENTO_STONE ";
        /// <summary>
        /// Starts with UNION, so it must be appended after the first branch's WHERE clause. The
        /// empty literal fills the barcode column so both branches have the same column list, and
        /// 'T' marks rows from the transfer table.
        /// </summary>
        private readonly string _select2 = @"UNION 
                                   SELECT EMPRESA_TITULO AS Empresa,
                                   REVENDA_TITULO AS Revenda,
                                   TITULO AS Titulo,
                                   DUPLICATA AS Duplicata,  
                                   CLIENTE AS Cliente,
                                   TIPO_TITULO AS Tipo,
                                   ID AS IdPagamento,
                                   STATUS AS StatusPagamento,
                                   '' AS CodigoDeBarras,
                                   DTA_AGENDAMENTO AS DataAgendamento,
                                   'T' AS TipoPagamento 
                                   FROM FIN_TRANSF_STONE ";
        /// <summary>
        /// Parameter names are the same as in the transfer version below, so one filter object
        /// binds both halves of the UNION.
        /// </summary>
        private readonly string _whereFinTituloChave = @"WHERE EMPRESA = :Empresa 
                                            AND REVENDA = :Revenda
                                            AND TITULO = :Titulo
                                            AND DUPLICATA = :Duplicata
                                            AND CLIENTE = :Cliente
                                            AND TIPO = :Tipo ";
        /// <summary>
        /// Same title key as above, written against the transfer table's column names.
        /// </summary>
        private readonly string _whereFinTituloChave2 = @"WHERE EMPRESA_TITULO = :Empresa 
                                            AND REVENDA_TITULO = :Revenda
                                            AND TITULO = :Titulo
                                            AND DUPLICATA = :Duplicata
                                            AND CLIENTE = :Cliente
                                            AND TIPO_TITULO = :Tipo ";

        /// <summary>
        /// COALESCE turns null amounts into 0, so the decimal.Parse calls in ExisteTitulo never
        /// receive an empty value. Callers append the title, duplicate, client, type and status
        /// conditions after the branch condition.
        /// </summary>
        private readonly string _selectExisteTitulo = @"SELECT COALESCE(CLIENTE, 0) CLIENTE, 
                                                         COALESCE(VAL_TITULO, 0) VAL_TITULO, 
                                                         COALESCE(VAL_DESCONTO, 0) VAL_DESCONTO, 
                                                         COALESCE(VAL_HOLD_BACK, 0) VAL_HOLD_BACK, 
                                                         COALESCE(VAL_JUROS_MORA, 0) VAL_JUROS_MORA,
                                                         COALESCE(VAL_CONTRIBUICAO, 0) VAL_CONTRIBUICAO,
                                                         COALESCE(VAL_MULTA, 0) VAL_MULTA,
                                                         COALESCE(VAL_BONUS, 0) VAL_BONUS,
                                                         COALESCE(VAL_FLOOR_PLAN, 0) VAL_FLOOR_PLAN
                                                         FROM  FIN_TITULO
                                                         WHERE  EMPRESA   = :Empresa
                                                         AND  REVENDA     = :Revenda ";

        public FinPagamentoStoneModulo() { }

        /// <summary>
        /// Gives the module the database context used by every query below.
        /// </summary>
        public FinPagamentoStoneModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public string SpvCliCodForn
        {
            get { return spvCliCodForn; }
            set { spvCliCodForn = value; }
        }

        /// <summary>
        /// Builds the same optional filters into both halves of the UNION. A zero number or an
        /// empty string leaves that column unfiltered, so an empty filter lists every bill and
        /// transfer payment.
        /// </summary>
        public List<FinPagamentoStoneModel> SelecionaTodosPagamentos(FinTituloChaveModel Filtro)
        {
            string select = _select + " WHERE 1 = 1";
            if (Filtro.Empresa > 0)
            {
                select += "AND EMPRESA = :Empresa ";
            }

            if (Filtro.Revenda > 0)
            {
                select += "AND REVENDA = :Revenda ";
            }

            if (Filtro.Titulo > 0)
            {
                select += "AND TITULO = :Titulo ";
            }

            if (!string.IsNullOrEmpty(Filtro.Duplicata))
            {
                select += "AND DUPLICATA = :Duplicata ";
            }

            if (Filtro.Cliente > 0)
            {
                select += "AND CLIENTE = :Cliente ";
            }

            if (!string.IsNullOrEmpty(Filtro.Tipo))
            {
                select += "AND TIPO = :Tipo";
            }

            select += $"\n{_select2} WHERE 1 = 1";
            if (Filtro.Empresa > 0)
            {
                select += "AND EMPRESA_TITULO = :Empresa ";
            }

            if (Filtro.Revenda > 0)
            {
                select += "AND REVENDA_TITULO = :Revenda ";
            }

            if (Filtro.Titulo > 0)
            {
                select += "AND TITULO = :Titulo ";
            }

            if (!string.IsNullOrEmpty(Filtro.Duplicata))
            {
                select += "AND DUPLICATA = :Duplicata ";
            }

            if (Filtro.Cliente > 0)
            {
                select += "AND CLIENTE = :Cliente ";
            }

            if (!string.IsNullOrEmpty(Filtro.Tipo))
            {
                select += "AND TIPO_TITULO = :Tipo";
            }

            return DbContext.ObterLista<FinPagamentoStoneModel>(select, Filtro);
        }

        /// <summary>
        /// Matches the full title key in both the bill table and the transfer table and returns a
        /// single mapped row through Obter.
        /// </summary>
        public FinPagamentoStoneModel SelecionaUmPagamento(FinTituloChaveModel Filtro)
        {
            string select = _select ?? "";
            select += _whereFinTituloChave;

            select += $"\n {_select2}";
            select += _whereFinTituloChave2;

            return DbContext.Obter<FinPagamentoStoneModel>(select, Filtro);
        }
        
        /// <summary>
        /// The id is looked up as ID_PAGAMENTO in the bill table and as ID in the transfer table,
        /// so either kind can be found with one call.
        /// </summary>
        public FinPagamentoStoneModel SelecionaPagamentoPorId(string IdPagamento)
        {
            string select = _select + " ";
            select += "WHERE ID_PAGAMENTO = :IdPagamento";

            select += $"\n{_select2}";
            select += " WHERE ID = :IdPagamento";

            return DbContext.Obter<FinPagamentoStoneModel>(select, new { IdPagamento });
        }

        /// <summary>
        /// Stores the local row for a payment that already exists remotely. When CancelaPagamento
        /// is true and the insert fails, it also tries to cancel the remote payment so it does not
        /// stay without a local record. If that cancellation fails, the failure is only logged with
        /// the payment id. Either way the original insert exception is rethrown.
        /// </summary>
        public void InserePagamento(FinPagamentoStoneModel Pagamento, bool CancelaPagamento = false)
        {
            // Created before the try so the catch block can use it for the cancellation.
            StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();
            try
            {
                string insert = @"INSERT INTO FIN_PAGAMENTO_STONE 
                            (EMPRESA, REVENDA,TITULO,DUPLICATA,CLIENTE,TIPO,ID_PAGAMENTO,STATUS_PAGAMENTO,CODIGO_DE_BARRAS, DTA_AGENDAMENTO)
                            values
                            (:Empresa, :Revenda, :Titulo, :Duplicata, :Cliente,:Tipo ,:IdPagamento, :StatusPagamento, :CodigoDeBarras, :DataAgendamento) ";

                DbContext.Execute(insert, Pagamento);
            }
            catch (Exception ex)
            {
                if (CancelaPagamento)
                {
                    try
                    {
                        stoneOpenBankingModulo.CancelaPagamento(Pagamento.IdPagamento);
                    }
                    catch (Exception ex2)
                    {
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Descricao = "Erro ao cancelar o pagamento de ID: " + Pagamento.IdPagamento + ". Realize o cancelamento pelo app Stone.", Processo = EnumListaProcessos._StoneOpenBanking, Operacao = (int)EnumOperacoes.Delete }, ex2);
                    }
                }
                // Rethrows the insert error, not the cancellation error, so the caller sees why
                // the row could not be saved.
                throw;
            }
        }

        /// <summary>
        /// Replaces id, status, scheduled date and barcode of the bill payment row found by the
        /// title key. Transfer rows are not touched. CriaMultiplosPagamentos uses this when a title
        /// already had a payment id.
        /// </summary>
        public void AtualizaPagamento(FinPagamentoStoneModel Filtro)
        {
            string update = @"UPDATE FIN_PAGAMENTO_STONE 
                            set ID_PAGAMENTO = :IdPagamento,
                                STATUS_PAGAMENTO = :StatusPagamento,
                                DTA_AGENDAMENTO = :DataAgendamento,
                                CODIGO_DE_BARRAS = :CodigoDeBarras ";

            update += $"{_whereFinTituloChave} ";

            DbContext.Execute(update, Filtro);
        }

        /// <summary>
        /// Only StatusPagamento is read from the model; the row is found by the given id.
        /// </summary>
        public void AtualizaStatusPagamento(string Id, FinPagamentoStoneModel Filtro)
        {
            string update = @"UPDATE FIN_PAGAMENTO_STONE 
                            set STATUS_PAGAMENTO = :StatusPagamento
                            WHERE ID_PAGAMENTO = :IdPagamento";

            DbContext.Execute(update, new { IdPagamento = Id, Filtro.StatusPagamento });
        }

        /// <summary>
        /// Removes the bill payment row of one title key and returns the Execute result to the
        /// caller.
        /// </summary>
        public int DeletaPagamento(FinTituloChaveModel Filtro)
        {
            string delete = @"DELETE FROM FIN_PAGAMENTO_STONE ";
            delete += $"{_whereFinTituloChave} ";

            return DbContext.Execute(delete, Filtro);
        }

        public int DeletaPorId(string IdPagamento)
        {
            string delete = @"DELETE FROM FIN_PAGAMENTO_STONE ";
            delete += $"WHERE ID_PAGAMENTO = :IdPagamento";

            return DbContext.Execute(delete, new { IdPagamento });
        }
        /// <summary>
        /// Lists payments the service marked FINISHED whose title is still in status 'EM'.
        /// ExecutaPagamentoTitulo sets the title to 'PT' on success, which removes it from this
        /// list, so later runs do not settle it again.
        /// </summary>
        public List<FinPagamentoStoneModel> ListasPendentes(int Empresa)
        {
            string select = @"SELECT 
                         FPS.EMPRESA AS Empresa,
                         FPS.REVENDA AS Revenda,
                         FPS.TITULO AS Titulo,
                         FPS.DUPLICATA AS Duplicata,  
                         FPS.CLIENTE AS Cliente,
                         FPS.TIPO AS Tipo,
                         FPS.ID_PAGAMENTO AS IdPagamento,
                         FPS.STATUS_PAGAMENTO AS StatusPagamento,
                         FPS.CODIGO_DE_BARRAS AS CodigoDeBarras,
                         FPS.DTA_AGENDAMENTO AS DataAgendamento 
                         FROM FIN_TITULO FT
                         INNER JOIN FIN_PAGAMENTO_STONE FPS
                         ON(FPS.EMPRESA  = FT.EMPRESA and FPS.REVENDA = FT.REVENDA AND FPS.TITULO  = FT.TITULO AND FPS.DUPLICATA = FT.DUPLICATA AND FPS.CLIENTE = FT.CLIENTE AND FPS.TIPO = FT.TIPO)
                         WHERE FT.EMPRESA  =  :Empresa
                         AND FT.STATUS = :StatusTitulo
                         AND FPS.STATUS_PAGAMENTO = :StatusPagamento";

            // The status values are bound as parameters instead of being written into the SQL
            // text.
            return DbContext.ObterLista<FinPagamentoStoneModel>(select, new { Empresa, StatusPagamento = "FINISHED", StatusTitulo = "EM" });
        }
        /// <summary>
        /// Returns the stored payment with the given id only while its title is in status 'EM'. The
        /// remote status is not filtered here, unlike ListasPendentes.
        /// </summary>
        public FinPagamentoStoneModel BuscaPendente(string Id)
        {
            string select = @"SELECT 
                         FPS.EMPRESA AS Empresa,
                         FPS.REVENDA AS Revenda,
                         FPS.TITULO AS Titulo,
                         FPS.DUPLICATA AS Duplicata,  
                         FPS.CLIENTE AS Cliente,
                         FPS.TIPO AS Tipo,
                         FPS.ID_PAGAMENTO AS IdPagamento,
                         FPS.STATUS_PAGAMENTO AS StatusPagamento,
                         FPS.CODIGO_DE_BARRAS AS CodigoDeBarras,
                         FPS.DTA_AGENDAMENTO AS DataAgendamento 
                         FROM FIN_TITULO FT
                         INNER JOIN FIN_PAGAMENTO_STONE FPS
                         ON(FPS.EMPRESA  = FT.EMPRESA and FPS.REVENDA = FT.REVENDA AND FPS.TITULO  = FT.TITULO AND FPS.DUPLICATA = FT.DUPLICATA AND FPS.CLIENTE = FT.CLIENTE AND FPS.TIPO = FT.TIPO)
                         WHERE FPS.ID_PAGAMENTO = :Id
                         AND FT.STATUS = :StatusTitulo";

            return DbContext.Obter<FinPagamentoStoneModel>(select, new { Id, StatusTitulo = "EM" });
        }
        /// <summary>
        /// Fills a selection grid with the branch's banks that have an open-banking account with
        /// CONSENTIMENTO 'S'. Empresa and Revenda are ints, so they are written directly into the
        /// SQL text. The grid's key is read from the first column (fIndice 0), and execute runs
        /// after all properties are set.
        /// </summary>
        public SelRegistro ObtemRegistroBancoStone(int Empresa, int Revenda)
        {
            SelRegistro edBusca = new SelRegistro();

            edBusca.fChaveTipoString = false;
            edBusca.fSeparadorCampo = ".";
            edBusca.fCampoChave = "Cód.;Descrição";
            edBusca.Colunas = new string[2] { "Cód.", "Descrição" };
            string selectBancos = $@"SELECT FB.BANCO, FB.DES_BANCO
                           FROM FIN_BANCO FB INNER JOIN FIN_CONTA_OPENBANKING FCO ON
                           (FCO.EMPRESA = FB.EMPRESA
                           AND FCO.REVENDA = FB.REVENDA
                           AND FCO.BANCO = FB.BANCO)
                           WHERE FB.EMPRESA = {Empresa} AND FB.REVENDA = {Revenda}
                           AND FCO.CONSENTIMENTO = 'S'";

            if (DbContext.IsOracle())
            {
                selectBancos = selectBancos.Replace("+", "||");
            }

            edBusca.fCommandText = selectBancos;
            edBusca.fIndice = 0;
            edBusca.fMultiplaEscolha = false;
            edBusca.execute();

            return edBusca;
        }

        /// <summary>
        /// Plain list of financial groups for one branch.
        /// </summary>
        public List<FinGrupoModel> ListaDeGrupos(int Empresa, int Revenda)
        {
            string sql = @"SELECT
                            EMPRESA AS Empresa,
                            REVENDA AS Revenda,
	                        GRUPO AS Grupo,
	                        DES_GRUPO AS DesGrupo
                            FROM FIN_GRUPO
	                        WHERE EMPRESA = :Empresa
		                    AND REVENDA = :Revenda";

            return DbContext.ObterLista<FinGrupoModel>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// Plain list of transactions for one branch.
        /// </summary>
        public List<FinTransacaoModel> ListaDeTransacoes(int Empresa, int Revenda)
        {
            string sql = @"SELECT 
                            EMPRESA AS Empresa,
                            REVENDA AS Revenda,
	                        TRANSACAO AS Transacao,
	                        DES_TRANSACAO AS DesTransacao
                            FROM FIN_TRANSACAO
	                        WHERE EMPRESA = :Empresa
	                       	AND REVENDA = :Revenda";

            return DbContext.ObterLista<FinTransacaoModel>(sql, new { Empresa, Revenda });
        }
        
        /// <summary>
        /// Deletes the FIN_TITULO_PAGAMENTO row this run wrote, matching both NroPagamento and the
        /// operation stored in _ultimaOperacaoTitulo. It does nothing while that operation is -1.
        /// Errors are logged and not thrown, so a caller that is already rethrowing keeps its
        /// original exception.
        /// </summary>
        public void DesfazPagamentoTitulo(int Empresa, int Revenda, long Titulo, string Duplicata, string Tipo, int Cliente, int NroPagamento)
        {
            try
            {
                string deletePagamento = @"DELETE FROM FIN_TITULO_PAGAMENTO
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND TITULO = :Titulo
                                AND DUPLICATA = :Duplicata
                                AND TIPO = :Tipo
                                AND CLIENTE = :Cliente
                                AND NRO_PAGAMENTO = :NroPagamento
                                AND OPERACAO = :Operacao";

                if (_ultimaOperacaoTitulo > -1)
                {
                    DbContext.Execute(deletePagamento, new { Empresa, Revenda, Titulo, Duplicata, Tipo, Cliente, NroPagamento, Operacao = _ultimaOperacaoTitulo }, null, true);
                }
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Descricao = "Erro ao desfazer pagamento do titulo", Empresa = Empresa, Revenda = Revenda, Processo = EnumListaProcessos._FinStone, Operacao = (int)EnumOperacoes.Insert }, ex);
            }
        }

        /// <summary>
        /// Removes the bank entry that InsereLancamentoBanco committed: first its history row, then
        /// the FIN_TITULO row itself. Both deletes run in their own transaction and commit
        /// together. A failure rolls back, logs and does not throw, so callers go on to
        /// DesfazPagamentoTitulo and their own rethrow.
        /// </summary>
        public void DesfazLancamentoBanco(int Empresa, int Revenda)
        {
            var tr = DbContext.BeginTrasaction();
            try
            {
                // The counter has already moved past the last history row. For example, a counter
                // of 2 targets NRO_LANCAMENTO 1.
                int nroLancamento = _historicoLancamento - 1;
                // Same client that InsereLancamentoBanco wrote on the bank entry, so the keys
                // below match.
                int clienteRevenda = BuscaClienteRevenda(Empresa, Revenda, tr);
                string deleteHistorico = @"DELETE FROM FIN_HISTORICO_TITULO 
                    WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND DUPLICATA = :Duplicata
                        AND TITULO = :Lancamento
                        AND CLIENTE = :Cliente
                        AND TIPO = :Tipo
                        AND NRO_LANCAMENTO = :NroLancamento";

                if (_ultimoLancamentoBanco > -1)
                {
                    // "00" and "BC" are the duplicate and type values InsereLancamentoBanco
                    // writes, and TITULO holds the bank entry number.
                    DbContext.Execute(deleteHistorico, new { Empresa, Revenda, Cliente = clienteRevenda, Duplicata = "00", Tipo = "BC", Lancamento = _ultimoLancamentoBanco, NroLancamento = nroLancamento }, tr);
                }

                deleteHistorico = @"DELETE FROM FIN_TITULO  
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND DUPLICATA = :Duplicata
                                AND TITULO = :Lancamento
                                AND CLIENTE = :Cliente
                                AND OPERACAO = :Operacao";

                if (_ultimoLancamentoBanco > -1)
                {
                    // The operation condition limits the delete to the row created by this run,
                    // since the bank entry number alone comes from a shared sequence.
                    DbContext.Execute(deleteHistorico, new { Empresa, Revenda, Cliente = clienteRevenda, Duplicata = "00", Lancamento = _ultimoLancamentoBanco, Operacao = _ultimaOperacaoBanco }, tr);
                }

                tr.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    tr.Rollback();
                }
                catch (Exception ex2)
                {
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Descricao = "Erro ao realizar rollback", Empresa = Empresa, Revenda = Revenda, Processo = EnumListaProcessos._FinStone, Operacao = (int)EnumOperacoes.Insert }, ex2);
                }
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Descricao = "Erro ao desfazer lançamento bancário", Empresa = Empresa, Revenda = Revenda, Processo = EnumListaProcessos._FinStone, Operacao = (int)EnumOperacoes.Insert }, ex);
            }
        }

        /// <summary>
        /// Reads the client code stored on the branch. Passing the open transaction makes the read
        /// run inside it.
        /// </summary>
        public int BuscaClienteRevenda(int Empresa, int Revenda, IDbTransaction tr = null)
        {
            string clienteRevenda = "SELECT CLIENTE FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            return DbContext.ExecuteScalar<int>(clienteRevenda, new { Empresa, Revenda }, tr);
        }

        /// <summary>
        /// Settles every finished pending payment of the company. The undo markers are cleared
        /// first, and each item's remote amount is queried and passed to ExecutaPagamentoTitulo.
        /// Per-item problems come back in the Status of each response. Only an exception thrown by
        /// ExecutaPagamentoTitulo stops the loop; it undoes the current item's rows and rethrows,
        /// while items already settled stay committed.
        /// </summary>
        public List<ProcessaPagamentoResponse> ProcessaPagamentos(ProcessaPagamentoRequest Pagamento)
        {
            _historicoLancamento = 1;
            _ultimaOperacaoTitulo = -1;
            _ultimaOperacaoBanco = -1;
            _ultimoLancamentoBanco = -1;
            _ultimoNumeroPagamento = -1;
            RevendaPagamento = Pagamento.Revenda;
            _banco = Pagamento.Banco;

            List<ProcessaPagamentoResponse> retorno = new List<ProcessaPagamentoResponse>();

            // Holds the item being processed so the catch knows which title to undo.
            FinPagamentoStoneModel faultedPagamento = null;

            List<FinPagamentoStoneModel> pagamentos = ListasPendentes(Pagamento.Empresa);

            try
            {
                foreach (var pagamentoStone in pagamentos)
                {
                    faultedPagamento = pagamentoStone;
                    // Cleared for every item so an undo only targets rows written for the current
                    // one. _historicoLancamento keeps counting across items.
                    _ultimaOperacaoTitulo = -1;
                    _ultimaOperacaoBanco = -1;
                    _ultimoLancamentoBanco = -1;
                    _ultimoNumeroPagamento = -1;
                    ConsultaPagamentoOpenBankingResponse pagamentoOpenBanking;
                    try
                    {
                        StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();
                        pagamentoOpenBanking = stoneOpenBankingModulo.ConsultaPagamento(pagamentoStone.IdPagamento);
                    }
                    catch
                    {
                        // A failed remote query skips the item without adding a response. Its
                        // title stays in status 'EM', so the next run picks it up again.
                        continue;
                    }

                    // The remote amount is divided by 100 before settling. For example, an Amount
                    // of 15075 becomes 150.75. Both the clearing date and the occurrence date are
                    // the current time.
                    retorno.Add(ExecutaPagamentoTitulo(Pagamento,
                                                        pagamentoStone.Revenda,
                                                        pagamentoStone.Titulo,
                                                        Convert.ToDecimal(pagamentoOpenBanking.Amount) / 100,
                                                        pagamentoStone.Duplicata,
                                                        pagamentoStone.Cliente,
                                                        DateTime.Now,
                                                        DateTime.Now));
                }
            }
            catch (Exception ex)
            {
                if (faultedPagamento != null)
                {
                    DesfazLancamentoBanco(Pagamento.Empresa, RevendaPagamento);
                    // Uses the payment number recorded for the faulted item; it is -1 when the
                    // failure came before it was taken.
                    DesfazPagamentoTitulo(Pagamento.Empresa, RevendaPagamento, faultedPagamento.Titulo, faultedPagamento.Duplicata, "CP", faultedPagamento.Cliente, _ultimoNumeroPagamento);
                }
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Same flow as ProcessaPagamentos for one stored payment, but the caller supplies the
        /// value instead of the remote query. Any exception undoes the bank entry and payment row,
        /// then is rethrown.
        /// </summary>
        public ProcessaPagamentoResponse ProcessaPagamento(ProcessaPagamentoRequest Request, FinPagamentoStoneModel PagamentoStone, decimal Valor)
        {
            _historicoLancamento = 1;
            _ultimaOperacaoTitulo = -1;
            _ultimaOperacaoBanco = -1;
            _ultimoLancamentoBanco = -1;
            _ultimoNumeroPagamento = -1;
            RevendaPagamento = Request.Revenda;
            _banco = Request.Banco;

            ProcessaPagamentoResponse retorno = null;

            try
            {
                retorno = ExecutaPagamentoTitulo(Request,
                                                    PagamentoStone.Revenda,
                                                    PagamentoStone.Titulo,
                                                    Valor,
                                                    PagamentoStone.Duplicata,
                                                    PagamentoStone.Cliente,
                                                    DateTime.Now,
                                                    DateTime.Now);
            }
            catch (Exception ex)
            {
                DesfazLancamentoBanco(Request.Empresa, RevendaPagamento);
                DesfazPagamentoTitulo(Request.Empresa, RevendaPagamento, (int)PagamentoStone.Titulo, PagamentoStone.Duplicata, "CP", PagamentoStone.Cliente, _ultimoNumeroPagamento);
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Settles one payable title. ExisteTitulo finds the title and its open balance, and a
        /// cross-reference lookup picks the accounting reference. One transaction then writes the
        /// payment row, a new operation, the bank entry and its history. Accounting is posted after
        /// the commit, and only if it succeeds is the title set to 'PT'. Errors other than a
        /// transaction exception are returned as text in Status, which is "OK" on success.
        /// </summary>
        public ProcessaPagamentoResponse ExecutaPagamentoTitulo(ProcessaPagamentoRequest Pagamento, int Revenda, long Titulo, decimal ValTitulo, string Duplicata, int Cliente, DateTime DataCompensacao, DateTime DataOcorrencia)
        {
            int iLcRevenda;
            int nroPagamento = 0;
            ExisteTituloResult Resp;
            DbTransaction tr;
            string sql;
            decimal dLcVal = 0;
            string sLcDepartamento;
            int iLcOrigem;
            string sLcCobranca;
            int operacao;
            int iLcOperacao;
            string msgErro = "";
            DateTime dLcContaIni;
            DateTime dLcContaFim;
            // History text handed to accounting, built from "PA", the current time, "CP" and the
            // user.
            string sHistCB = $"PA;{DateTime.Now};CP;{Pagamento.Usuario}";

            Historico Historico = new Historico();
            Historico.Tipo = "CP";
            // Both dates are cut to midnight, so the stored payment and accounting dates carry no
            // time of day.
            dLcContaIni = DataCompensacao.PrimeiraHora().Date;
            dLcContaFim = DataOcorrencia.PrimeiraHora().Date;

            // With BaixaRevendaTitulo the payment is booked in the title's own branch, otherwise
            // in the branch of the request.
            if (Pagamento.BaixaRevendaTitulo)
            {
                iLcRevenda = Revenda;
            }
            else
            {
                iLcRevenda = RevendaPagamento;
            }

            // The last argument selects ExisteTitulo's balance path: any title with this key
            // counts, and ValPagamento becomes the open balance instead of being matched against
            // the paid value.
            Resp = ExisteTitulo(Pagamento.Empresa, Revenda, Titulo, Duplicata, Cliente, ValTitulo, Pagamento.BaixaRevendaTitulo, true);
            if (Resp.Sucesso)
            {
                // The gap between the paid value and the balance becomes a surcharge or a
                // discount. For example, a balance of 100 paid with 103 and a contribution of 1
                // gives a surcharge of 2, while 95 paid gives a discount of 5. The balance itself
                // is what InsertFinTitulo writes as VAL_PAGAMENTO.
                if (Resp.ValPagamento < ValTitulo)
                {
                    Resp.ValAcrescimo = ValTitulo - Resp.ValPagamento - Resp.ValContribuicao;
                }
                else if (Resp.ValPagamento > ValTitulo)
                {
                    Resp.ValDesconto = Resp.ValPagamento - ValTitulo;
                }

                if (Resp.Cliente != 0)
                {
                    SpvCliCodForn = Resp.Cliente.ToString();
                }

                // Reads the title's department, origin, collection type and operation, using the
                // client that ExisteTitulo found.
                sql = @"SELECT DEPARTAMENTO, ORIGEM, TIPO_COBRANCA, OPERACAO from FIN_TITULO
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and TITULO = :Titulo
                        and DUPLICATA = :Duplicata
                        and CLIENTE = :Cliente
                        and TIPO = 'CP'";

                IDictionary<string, object> escalarTitulo = DbContext.ToDictionary(sql, new { Empresa = Pagamento.Empresa, Revenda, Titulo, Duplicata, Cliente = Resp.Cliente });

                // Empty texts become null, and empty numbers become -1, before being passed on.
                sLcDepartamento = escalarTitulo["DEPARTAMENTO"].ToString() == "" ? null : escalarTitulo["DEPARTAMENTO"].ToString();
                iLcOrigem = string.IsNullOrEmpty(escalarTitulo["ORIGEM"].ToString()) ? -1 : int.Parse(escalarTitulo["ORIGEM"].ToString());
                sLcCobranca = escalarTitulo["TIPO_COBRANCA"].ToString() == "" ? null : escalarTitulo["TIPO_COBRANCA"].ToString();
                iLcOperacao = string.IsNullOrEmpty(escalarTitulo["OPERACAO"].ToString()) ? -1 : int.Parse(escalarTitulo["OPERACAO"].ToString());

                // The lookup uses the bank, the title's origin and collection type, and the
                // booking branch. A result of -1 means no reference was found and skips all
                // writes.
                BuscaRefCruzadaResponse Result = new ContabilidadeModulo().BuscaCruzada(Pagamento.Empresa, iLcRevenda, null, _banco, iLcOrigem, "CP", "PG", sLcCobranca, "", Pagamento.Usuario);

                if (Result.refCruzada != -1)
                {
                    // Everything up to the bank entry is written in this transaction so it commits
                    // or rolls back as one unit.
                    tr = DbContext.BeginTrasaction();

                    // For example, if the title already has payments 1 and 2 this returns 3; with
                    // none it returns 1. The number is kept for the undo path.
                    nroPagamento = BuscaProximoNumeroPagamento(Pagamento.Empresa, Revenda, Titulo, Resp.Cliente, Duplicata, tr);
                    _ultimoNumeroPagamento = nroPagamento;

                    // Each payment gets its own GER_OPERACAO row; its number ties the payment row
                    // to the accounting posting and lets DesfazPagamentoTitulo find it.
                    operacao = GeraOperacaoFinanceira(Pagamento.Empresa, Pagamento.Usuario, iLcRevenda, tr);
                    _ultimaOperacaoTitulo = operacao;

                    try
                    {
                        sql = @"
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
                             (:Empresa, :Revenda, :Titulo,:Duplicata,:Cliente, :Tipo, :NroPagamento, 
                             :TipoCobranca, :Departamento, null,
                             :Banco,:DataPagamento,:DataContabil,:ValTitulo, 
                             :ValAcrescimo, :ValDesconto, 
                             :ValMulta, :ValHoldBack, :ValContribuicao, 
                             :ValBonus, :ValFloorPlan, 
                             :iLcRevenda, :Operacao, :Usuario, :Grupo, :Transacao, :RefCruzada,
                             :RevendaIntegracao)";

                        // The anonymous object from InsertFinTitulo supplies every parameter of
                        // the insert above by name.
                        DbContext.Execute(sql, InsertFinTitulo(Pagamento, Resp, Result, Titulo, Duplicata,
                                                iLcRevenda, operacao, sLcCobranca, sLcDepartamento, nroPagamento,
                                                dLcContaIni, dLcContaFim), tr);

                        Historico.Empresa = Pagamento.Empresa;
                        Historico.RevendaPagamento = RevendaPagamento;
                        Historico.Titulo = Titulo;
                        Historico.Duplicata = Duplicata;
                        Historico.NomeCliente = NomeCliente(Resp.Cliente, tr);
                        Historico.dLcVal = dLcVal;
                        Historico.Cliente = Resp.Cliente;

                        // The bank entry carries the paid value, not the balance, and goes to
                        // RevendaPagamento. InsereLancamentoBanco throws if either of its inserts
                        // failed, which lands in the catch below.
                        InsereLancamentoBanco(new InsereLancamentoBancoRequest() { Empresa = Pagamento.Empresa, Revenda = RevendaPagamento, Banco = _banco, Grupo = Pagamento.Grupo, Transacao = Pagamento.Transacao, ValHoldBack = Resp.ValHoldBack, ValFloorPlan = Resp.ValFloorPlan, Bonus = Resp.ValBonus, Contribuicao = Resp.ValContribuicao, DataCredito = dLcContaIni, LancamentoData = dLcContaFim, iLcRevenda = iLcRevenda, Usuario = Pagamento.Usuario, Tipo = "CP", Valor = ValTitulo }, Historico, tr);

                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // A failed write is rolled back, and a failed rollback is only logged. The
                        // error text goes into the response instead of being thrown.
                        try
                        {
                            tr.Rollback();
                        }
                        catch (Exception ex2)
                        {
                            SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Descricao = "Erro ao realizar rollback", Empresa = Pagamento.Empresa, Revenda = Pagamento.Revenda, Processo = EnumListaProcessos._FinStone, Operacao = (int)EnumOperacoes.Insert, Usuario = Pagamento.Usuario }, ex2);
                        }
                        msgErro = ex.Message;
                    }

                    // Accounting runs only after a successful commit and outside the transaction.
                    // When it fails, the committed rows must be removed explicitly through the
                    // undo methods.
                    if (msgErro == "")
                    {
                        ContabilidadeResponse result = new ContabilidadeModulo().LancaContabilidade(Pagamento.Empresa, RevendaPagamento, Pagamento.Usuario, operacao, iLcOperacao, "P", sHistCB, 0, Duplicata,
                           Result.refCruzada, Titulo.ToString(), 0);

                        // Status 0 is treated as success, and only then is the title updated to
                        // ENVIADO 2 and STATUS 'PT', which removes it from ListasPendentes.
                        if (result.status == 0)
                        {
                            sql = @"UPDATE FIN_TITULO SET ENVIADO = 2, STATUS = 'PT' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo
                                    AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente AND TIPO = 'CP'";
                            DbContext.Execute(sql, new { Empresa = Pagamento.Empresa, Revenda = Revenda, Titulo = Titulo, Duplicata = Duplicata, Cliente = Resp.Cliente }, null, true);
                        }
                        else
                        {
                            // Deletes the committed bank entry and payment row. The title keeps
                            // its status, so it stays pending.
                            msgErro = "Erro ao realizar integração contabil: " + result.mensagem;
                            DesfazLancamentoBanco(Pagamento.Empresa, RevendaPagamento);
                            DesfazPagamentoTitulo(Pagamento.Empresa, RevendaPagamento, (int)Titulo, Duplicata, "CP", Resp.Cliente, nroPagamento);
                        }
                    }
                }
                else
                {
                    msgErro = "Erro: Ref. Cruzada não encontrada";
                }

                // No error text at this point means every step succeeded.
                if (String.IsNullOrEmpty(msgErro))
                {
                    msgErro = "OK";
                }
            }
            else
            {
                // ExisteTitulo found no matching title, so nothing was written.
                msgErro = "Erro ao baixar título. Título não encontrado ou já processado.";
            }

            // Built for every outcome. Cliente is 0 and the name lookup runs with client 0 when
            // the title was not found; the name is read outside any transaction.
            return new ProcessaPagamentoResponse
            {
                Empresa = Pagamento.Empresa,
                Revenda = Pagamento.Revenda,
                Titulo = (int)Titulo,
                Duplicata = Duplicata,
                Cliente = Resp.Cliente,
                Nome = NomeCliente(Resp.Cliente),
                DataPagamento = DataCompensacao,
                Valor = ValTitulo,
                Status = msgErro
            };
            
        }

        /// <summary>
        /// The bill of a transfer (FinTransferenciaModulo.ExecutaTransferencia), settled in the paying
        /// branch as the payment request of that transfer.
        /// </summary>
        public ExisteTituloResult ExisteTitulo(int Empresa, int Revenda, long Titulo, string Duplicata, int Cliente, decimal ValTitulo)
        {
            // Forwards with BaixaRevendaTitulo true and the matching path, not the balance path,
            // so a found title also switches RevendaPagamento to Revenda.
            return ExisteTitulo(Empresa, Revenda, Titulo, Duplicata, Cliente, ValTitulo, true);
        }

        /// <summary>
        /// Finds a payable title with status 'EM' or 'PP' and fills the result with its client and
        /// amounts. With ProcessaPagamento true, any row with the key counts, and ValPagamento
        /// becomes its open balance. Otherwise up to four queries are tried in turn, each only when
        /// the one before returned no rows, and a row counts only when its computed value equals
        /// ValTitulo. When several rows are found, the last match fills the result.
        /// </summary>
        public ExisteTituloResult ExisteTitulo(int Empresa, int Revenda, 
            long Titulo, string Duplicata, 
            int Cliente, decimal ValTitulo, 
            bool BaixaRevendaTitulo, bool ProcessaPagamento = false)
        {
            decimal a;
            // Starts unsuccessful with ValPagamento equal to the paid value, which is what the
            // caller gets back when nothing matches.
            ExisteTituloResult resp = new ExisteTituloResult { Sucesso = false, ValPagamento = ValTitulo };

            string sql = _selectExisteTitulo + @"
                        AND Titulo = :Titulo
                        AND Duplicata = :Duplicata
                        AND Cliente = :Cliente                        
                        AND ((Val_titulo + COALESCE(VAL_FLOOR_PLAN, 0)) = :Valor OR Val_titulo = :Valor)                        
                        AND Tipo = 'CP'
                        AND ( Status = 'EM' OR  Status = 'PP')";

            // The first query accepts a title whose value alone, or value plus floor plan, equals
            // the paid value.
            var escalar = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Titulo, Duplicata, Cliente, Valor = resp.ValPagamento });

            // The balance path ignores status and value, so a title is found even when the paid
            // amount differs from its face value.
            if (ProcessaPagamento)
            {
                sql = $@" {_selectExisteTitulo}
                          AND    TITULO    = :Titulo
                          AND    DUPLICATA = :Duplicata
                          AND    CLIENTE = :Cliente
                          AND    TIPO      = 'CP'";

                escalar = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Titulo, Duplicata, Cliente });

                if (escalar.Count > 0)
                {
                    resp.Sucesso = false;

                    foreach (var item in escalar)
                    {
                        // The balance is the title value minus what was already paid or returned.
                        a = SaldoAPagar(Empresa, Revenda, int.Parse(item["CLIENTE"].ToString()), Titulo, Duplicata, decimal.Parse(item["VAL_TITULO"].ToString()));

                        resp.Sucesso = true;
                        resp.Cliente = int.Parse(item["CLIENTE"].ToString());
                        resp.ValPagamento = a;
                        resp.ValHoldBack = decimal.Parse(item["VAL_HOLD_BACK"].ToString());
                        resp.ValContribuicao = decimal.Parse(item["VAL_CONTRIBUICAO"].ToString());
                        resp.ValBonus = decimal.Parse(item["VAL_BONUS"].ToString());
                        resp.ValFloorPlan = decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());

                        // Side effect on shared state: later bank entries and accounting use the
                        // title's branch.
                        if (BaixaRevendaTitulo)
                        {
                            RevendaPagamento = Revenda;
                        }
                    }
                }
                return resp;
            }
            else
            {
                // The balance of each row is added to ValFloorPlan as a running sum. A row matches
                // when its own balance, or the sum so far, equals the paid value. For example,
                // rows with balances 60 and 40 paid with 100: the first gives a sum of 60 and
                // fails, the second gives 100 and matches.
                if (escalar.Count > 0)
                {
                    resp.Sucesso = false;

                    foreach (var item in escalar)
                    {
                        a = SaldoAPagar(Empresa, Revenda, int.Parse(item["CLIENTE"].ToString()), Titulo, Duplicata, decimal.Parse(item["VAL_TITULO"].ToString()));

                        resp.ValFloorPlan = resp.ValFloorPlan + a;

                        if ((MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(ValTitulo, a, 0.001)
                            == 0) || (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(ValTitulo, resp.ValFloorPlan, 0.001) == 0))
                        {
                            resp.Sucesso = true;
                            resp.Cliente = int.Parse(item["CLIENTE"].ToString());
                            resp.ValHoldBack = decimal.Parse(item["VAL_HOLD_BACK"].ToString());
                            resp.ValContribuicao = decimal.Parse(item["VAL_CONTRIBUICAO"].ToString());
                            resp.ValBonus = decimal.Parse(item["VAL_BONUS"].ToString());
                            resp.ValFloorPlan = decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());

                            if (BaixaRevendaTitulo)
                            {
                                RevendaPagamento = Revenda;
                            }

                            // A positive title value replaces ValPagamento; otherwise the paid
                            // value passed in is kept.
                            if (decimal.Parse(item["VAL_TITULO"].ToString()) > 0)
                            {
                                resp.ValPagamento = decimal.Parse(item["VAL_TITULO"].ToString());
                            }
                        }
                    }
                    // Returns even when no row matched, so the later queries run only when this
                    // one found no rows at all.
                    return resp;
                }

                // Second query: the same title with any value. Its total is compared with the paid
                // value through the formula below.
                sql = _selectExisteTitulo + @"
                    AND  TITULO      = :Titulo
                    AND  DUPLICATA   = :Duplicata 
                    AND CLIENTE = :Cliente
                    AND  TIPO        = 'CP'
                    AND  (STATUS     = 'EM' 
                    OR   STATUS      = 'PP' )";

                escalar = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Titulo, Duplicata, Cliente, Valor = resp.ValPagamento });

                if (escalar.Count > 0)
                {
                    resp.Sucesso = false;

                    foreach (var item in escalar)
                    {
                        // Total = value - discount - bonus - late interest + hold back +
                        // contribution + floor plan. For example, 1000 - 50 - 0 - 10 + 20 + 5 + 0
                        // = 965.
                        a = decimal.Parse(item["VAL_TITULO"].ToString()) - decimal.Parse(item["VAL_DESCONTO"].ToString()) - decimal.Parse(item["VAL_BONUS"].ToString()) - decimal.Parse(item["VAL_JUROS_MORA"].ToString()) + decimal.Parse(item["VAL_HOLD_BACK"].ToString()) + decimal.Parse(item["VAL_CONTRIBUICAO"].ToString()) + decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());

                        if (MelveLin.Utils.CNPComponentes.CNPUtils.CompareValue(resp.ValPagamento, a, 0.001)
                            == 0)
                        {
                            resp.Sucesso = true;
                            resp.Cliente = int.Parse(item["CLIENTE"].ToString());
                            resp.ValHoldBack = decimal.Parse(item["VAL_HOLD_BACK"].ToString());
                            resp.ValContribuicao = decimal.Parse(item["VAL_CONTRIBUICAO"].ToString());
                            resp.ValBonus = decimal.Parse(item["VAL_BONUS"].ToString());
                            resp.ValFloorPlan = decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());
                            resp.ValPagamento = decimal.Parse(item["VAL_TITULO"].ToString());

                            if (BaixaRevendaTitulo)
                            {
                                RevendaPagamento = Revenda;
                            }
                        }
                    }
                    return resp;
                }

                // Third query: only titles carrying at least one of the extra amounts, compared
                // with the same total formula.
                sql = _selectExisteTitulo + @"
                     AND  TITULO      = :Titulo
                     AND  DUPLICATA   = :Duplicata
                     AND tipo         = 'CP'
                     AND CLIENTE = :Cliente
                     AND (STATUS      = 'EM'
                     OR  STATUS       = 'PP' )
                     AND (VAL_BONUS > 0 OR VAL_HOLD_BACK > 0 
                     OR VAL_CONTRIBUICAO > 0 OR VAL_FLOOR_PLAN > 0
                     OR VAL_JUROS_MORA > 0)";

                escalar = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Titulo, Duplicata, Cliente });

                if (escalar.Count > 0)
                {
                    resp.Sucesso = false;

                    foreach (var item in escalar)
                    {
                        a = decimal.Parse(item["VAL_TITULO"].ToString()) - decimal.Parse(item["VAL_DESCONTO"].ToString()) - decimal.Parse(item["VAL_BONUS"].ToString()) - decimal.Parse(item["VAL_JUROS_MORA"].ToString()) + decimal.Parse(item["VAL_HOLD_BACK"].ToString()) + decimal.Parse(item["VAL_CONTRIBUICAO"].ToString()) + decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());

                        if (CNPUtils.CompareValue(ValTitulo, a, 0.001) == 0)
                        {
                            resp.Sucesso = true;
                            resp.Cliente = int.Parse(item["CLIENTE"].ToString());
                            resp.ValHoldBack = decimal.Parse(item["VAL_HOLD_BACK"].ToString());
                            resp.ValContribuicao = decimal.Parse(item["VAL_CONTRIBUICAO"].ToString());
                            resp.ValBonus = decimal.Parse(item["VAL_BONUS"].ToString());
                            resp.ValFloorPlan = decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());
                            resp.ValPagamento = decimal.Parse(item["VAL_TITULO"].ToString());

                            if (BaixaRevendaTitulo)
                            {
                                RevendaPagamento = Revenda;
                            }
                        }
                    }
                    return resp;
                }

                // Fourth query: titles in status 'PP' only, matched on their open balance instead
                // of the total.
                sql = $@" {_selectExisteTitulo}
                          AND    TITULO    = :Titulo
                          AND    DUPLICATA = :Duplicata
                          AND    CLIENTE = :Cliente
                          AND    TIPO      = 'CP'
                          AND    STATUS    =  'PP' ";

                escalar = DbContext.ToListDictionary(sql, new { Empresa, Revenda, Titulo, Duplicata, Cliente });

                if (escalar.Count > 0)
                {
                    resp.Sucesso = false;

                    foreach (var item in escalar)
                    {
                        a = SaldoAPagar(Empresa, Revenda, int.Parse(item["CLIENTE"].ToString()), Titulo, Duplicata, decimal.Parse(item["VAL_TITULO"].ToString()));

                        if (CNPUtils.CompareValue(resp.ValPagamento, a, 0.001) == 0)
                        {
                            resp.Sucesso = true;
                            resp.Cliente = int.Parse(item["CLIENTE"].ToString());
                            resp.ValHoldBack = decimal.Parse(item["VAL_HOLD_BACK"].ToString());
                            resp.ValContribuicao = decimal.Parse(item["VAL_CONTRIBUICAO"].ToString());
                            resp.ValBonus = decimal.Parse(item["VAL_BONUS"].ToString());
                            resp.ValFloorPlan = decimal.Parse(item["VAL_FLOOR_PLAN"].ToString());

                            if (BaixaRevendaTitulo)
                            {
                                RevendaPagamento = Revenda;
                            }
                        }
                    }
                    return resp;
                }
            }

            // Reached when no query returned rows; Sucesso stays false and ValPagamento is the
            // paid value.
            return resp;
        }

        /// <summary>
        /// Open balance of a payable title: its value minus the sum of its payments and of its
        /// returns. Missing sums count as 0. For example, a value of 500 with payments of 200 and
        /// returns of 50 gives 250. When the title is 0, the duplicate is empty or the supplier is
        /// 0, the value is returned unchanged.
        /// </summary>
        public decimal SaldoAPagar(int Empresa, int Revenda, int FornecedorAtual, float TituloAtual, string DuplicataAtual, Decimal ValTitulo)
        {
            decimal resultado = ValTitulo;

            if ((!FloatExtensions.IsEqual(TituloAtual, 0, 1E-06f)) && (DuplicataAtual != "") && (FornecedorAtual != 0))
            {
                string sql = @"select sum(VAL_PAGAMENTO) VALOR 
                          from   FIN_TITULO_PAGAMENTO     
                          where EMPRESA   = :Empresa
                          and REVENDA   = :Revenda
                          and TITULO    = :TituloAtual
                          and DUPLICATA = :DuplicataAtual
                          and CLIENTE   = :FornecedorAtual
                          and TIPO      = 'CP'";

                Decimal? valPagamento = DbContext.ObterScalar<Decimal?>(sql, new { Empresa, Revenda, TituloAtual, DuplicataAtual, FornecedorAtual });
                resultado -= valPagamento ?? 0;

                sql = @"select sum(VAL_DEVOLUCAO) VALOR 
                          from   FIN_DEVOLUCAO     
                          where EMPRESA   = :Empresa
                          and REVENDA   = :Revenda
                          and TITULO    = :TituloAtual
                          and DUPLICATA = :DuplicataAtual
                          and CLIENTE   = :FornecedorAtual
                          and TIPO      = 'CP'";

                Decimal? valDevolucao = DbContext.ObterScalar<Decimal?>(sql, new { Empresa, Revenda, TituloAtual, DuplicataAtual, FornecedorAtual });
                resultado -= valDevolucao ?? 0;
            }

            return resultado;
        }

        /// <summary>
        /// Highest payment number of the title plus one, or 1 when there is none. It is read inside
        /// the caller's transaction so it sees rows written earlier in it.
        /// </summary>
        public int BuscaProximoNumeroPagamento(int Empresa, int Revenda, float Titulo, int Cliente, string Duplicata, IDbTransaction tr)
        {
            string selectBaixadoProcurado = @"select max(nro_pagamento) from fin_titulo_pagamento
                           where empresa = :Empresa
                           and revenda = :Revenda
                           and titulo = :Titulo
                           and duplicata = :Duplicata
                           and cliente = :Cliente
                           and tipo = 'CP'";

            return (DbContext.ObterScalar<int?>(selectBaixadoProcurado, new { Empresa, Revenda, Titulo, Duplicata, Cliente }, tr) ?? 0) + 1;
        }

        /// <summary>
        /// Takes the next operation number for the booking branch and inserts the GER_OPERACAO row
        /// in the same transaction. A rollback therefore also removes the operation.
        /// </summary>
        public int GeraOperacaoFinanceira(int Empresa, int Usuario, int iLcRevendaPagamento, IDbTransaction tr)
        {
            string queryInsert;

            FuncoesGerais fGerais = new FuncoesGerais(DbContext);

            int operacao = fGerais.BuscaProximoNumeroTran(Empresa, iLcRevendaPagamento, "GER_OPERACAO", "OPERACAO", 1, "", 0, tr);

            queryInsert = @"INSERT INTO GER_OPERACAO
                (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO) 
                  VALUES
                (:Empresa,:iLcRevendaPagamento,:Operacao ,:DATAOPERACAO, 'OPERACAO FINANCEIRA', :Usuario)";

            DbContext.Execute(queryInsert, new { Empresa, iLcRevendaPagamento, Operacao = operacao, Usuario, DATAOPERACAO = DateTime.Now }, tr);

            return operacao;

        }

        /// <summary>
        /// Property names match the parameters of the FIN_TITULO_PAGAMENTO insert. A missing
        /// surcharge or discount becomes 0, the fine is always 0, and the paid amount is
        /// ValPagamento from ExisteTitulo, which is the balance on the settlement path.
        /// </summary>
        public object InsertFinTitulo(ProcessaPagamentoRequest processaPagamento, ExisteTituloResult existeTitulo, BuscaRefCruzadaResponse refCruzada, Int64 Titulo, String Duplicata,
                      Int32 iLcRevenda, Int32 Operacao, String sLcCobranca,
                      String Departamento, Int32 NroPagamento, DateTime DataPagamento, DateTime DataContabil)
        {
            return new
            {
                processaPagamento.Empresa,
                processaPagamento.Revenda,
                Titulo,
                Duplicata,
                Cliente = existeTitulo.Cliente,
                Tipo = "CP",
                NroPagamento,
                TipoCobranca = sLcCobranca,
                Departamento,
                banco = _banco,
                DataPagamento,
                DataContabil,
                ValTitulo = existeTitulo.ValPagamento,
                ValAcrescimo = existeTitulo.ValAcrescimo ?? 0,
                ValDesconto = existeTitulo.ValDesconto ?? 0,
                ValMulta = 0.00,
                ValHoldBack = existeTitulo.ValHoldBack,
                ValContribuicao = existeTitulo.ValContribuicao,
                ValBonus = existeTitulo.ValBonus,
                ValFloorPlan = existeTitulo.ValFloorPlan,
                iLcRevenda,
                Operacao,
                processaPagamento.Usuario,
                processaPagamento.Grupo,
                processaPagamento.Transacao,
                refCruzada.refCruzada,
                RevendaIntegracao = refCruzada.revendaIntegracao
            };
        }

        /// <summary>
        /// Writes a bank entry as a FIN_TITULO row of type 'BC', with its own entry number and
        /// operation, and a history row linking it to the paid title. Nothing happens when Valor is
        /// 0 or negative. Both inserts are tried, their errors are collected, and one exception is
        /// thrown at the end so the caller's transaction rolls back.
        /// </summary>
        public void InsereLancamentoBanco(InsereLancamentoBancoRequest insereLancamentoBanco, Historico historico, IDbTransaction tr)
        {
            string mensagemErro = "";
            string query;
            DateTime dLcContaData;
            int clienteRevenda = BuscaClienteRevenda(insereLancamentoBanco.Empresa, insereLancamentoBanco.Revenda, tr);

            if (insereLancamentoBanco.Valor > 0)
            {
                // A DateTime left at its default has 0 ticks, so the credit date is used only when
                // it was set; otherwise the entry date is used.
                if (insereLancamentoBanco.DataCredito.Ticks > 0)
                {
                    dLcContaData = insereLancamentoBanco.DataCredito;
                }
                else
                {
                    dLcContaData = insereLancamentoBanco.LancamentoData;
                }

                FuncoesGerais obj = new FuncoesGerais(DbContext);
                int Lancamento = obj.BuscaProximoNumeroTran(insereLancamentoBanco.Empresa, insereLancamentoBanco.Revenda, "FIN_TITULO", "LANCA_BANCO", 1, "", 0, tr);

                int operacao = GeraOperacaoFinanceira(insereLancamentoBanco.Empresa, insereLancamentoBanco.Usuario, insereLancamentoBanco.iLcRevenda, tr);

                // Recorded before the inserts so DesfazLancamentoBanco targets these numbers even
                // when a later step fails.
                _ultimoLancamentoBanco = Lancamento;
                _ultimaOperacaoBanco = operacao;

                query = @"INSERT into  FIN_TITULO
                 (EMPRESA, REVENDA, TIPO, TIPO_COBRANCA, AUTORIZACAO, STATUS, TITULO, DUPLICATA, CLIENTE, OPERACAO, DEPARTAMENTO, USUARIO,
                 DTA_EMISSAO, DTA_CONTABIL, DTA_VENCIMENTO, PAGAR_RECEBER, HISTORICO, VAL_TITULO, BANCO, GRUPO, TRANSACAO, VAL_BONUS, 
                 VAL_CONTRIBUICAO, VAL_HOLD_BACK, VAL_FLOOR_PLAN, DTA_ULTIMA_ALTERACAO, DTA_CANCELAMENTO)
                 VALUES
                 ( :Empresa, :Revenda, 'BC', 'S', 'S', 'PT', :Lancamento, '00', :Cliente, :Operacao, null, :Usuario, :DataProc, :DataProc,
                   :DataProc, 'P', :Historico, :Valor, :Banco, :Grupo, :Transacao, :ValBonus, :ValContribuicao, :ValHoldBack, :ValFloorPlan,
                   :DataCredito, :LancamentoData)";

                try
                {
                    // Bonus and contribution are written as 0 here, whatever the request carries.
                    DbContext.Execute(query, new
                    {
                        insereLancamentoBanco.Empresa,
                        insereLancamentoBanco.Revenda,
                        Lancamento,
                        Operacao = operacao,
                        Cliente = clienteRevenda,
                        insereLancamentoBanco.Usuario,
                        insereLancamentoBanco.Banco,
                        DataProc = dLcContaData,
                        Historico = insereLancamentoBanco.HistoricoTitulo,
                        insereLancamentoBanco.Valor,
                        insereLancamentoBanco.Grupo,
                        insereLancamentoBanco.Transacao,
                        ValBonus = 0,
                        ValContribuicao = 0,
                        insereLancamentoBanco.ValHoldBack,
                        insereLancamentoBanco.ValFloorPlan,
                        insereLancamentoBanco.DataCredito,
                        insereLancamentoBanco.LancamentoData
                    }, tr);
                }
                catch (Exception ex)
                {
                    mensagemErro = mensagemErro + "[Erro 2176] Erro ao inserir lançamento bancário.\n Motivo : " + ex.Message + "\n";
                }

                query = @"INSERT into  FIN_HISTORICO_TITULO
                    (EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, NRO_LANCAMENTO, EMPRESA_HISTORICO, REVENDA_HISTORICO, TITULO_HISTORICO,
                    DUPLICATA_HISTORICO, CLIENTE_HISTORICO, TIPO_HISTORICO, VAL_TITULO)
                    VALUES
                    (:Empresa, :Revenda, :Lancamento, :Duplicata, :Cliente , :Tipo, :HistoricoLancamento, :EmpresaHistorico, :RevendaPagamento, :Titulo,
                     :DuplicataHistorico, :ClienteTitulo, :TipoHistorico, :Valor)";

                try
                {
                    DbContext.Execute(query, new
                    {
                        insereLancamentoBanco.Empresa,
                        insereLancamentoBanco.Revenda,
                        Lancamento,
                        Duplicata = "00",
                        Cliente = clienteRevenda,
                        Tipo = "BC",
                        HistoricoLancamento = _historicoLancamento,
                        EmpresaHistorico = historico.Empresa,
                        RevendaPagamento = historico.RevendaPagamento,
                        Titulo = historico.Titulo,
                        DuplicataHistorico = historico.Duplicata,
                        ClienteTitulo = historico.Cliente,
                        insereLancamentoBanco.Valor,
                        TipoHistorico = insereLancamentoBanco.Tipo
                    }, tr);
                    // Advanced only after the history row exists, keeping the counter minus one
                    // equal to the last written number.
                    _historicoLancamento++;
                }
                catch (Exception ex)
                {
                    mensagemErro = mensagemErro + "[Erro 2176] Erro ao inserir lançamento bancário.\n Histórico do Titulo \n  Motivo : " + ex.Message + "\n";
                }
                // A single exception carries both messages when both inserts failed.
                if (!String.IsNullOrEmpty(mensagemErro))
                    throw new BeltaroException(mensagemErro);
            }
        }

        /// <summary>
        /// The transaction is optional so the name can be read inside an open write or on its own.
        /// </summary>
        public string NomeCliente(int CodCliente, IDbTransaction tr = null)
        {
            string sql = @"SELECT NOME FROM FAT_CLIENTE WHERE CLIENTE = :CodCliente";
            return DbContext.Obter<string>(sql, new { CodCliente }, tr);

        }

        /// <summary>
        /// Lists payable titles with their bank and any active open-banking payment. The CASE
        /// prefers a bill payment and falls back to a transfer. Statuses FAILED, REJECTED, EXPIRED
        /// and CANCELLED count as no payment. Revenda is bound as a list for the IN clause.
        /// </summary>
        public List<PagamentoStoneDataModel> BuscaDadosPagamentoStone(PagamentoStoneFiltroRequest Filtro)
        {
            string select = @"SELECT 
                            FT.EMPRESA AS Empresa,
	                        FT.REVENDA AS Revenda,
	                        FT.CLIENTE AS Cliente,
	                        FC.NOME AS Nome,
	                        FT.TITULO AS Titulo,
	                        FT.DUPLICATA AS Duplicata,
	                        FT.STATUS AS Status,
	                        FT.VAL_TITULO AS Valor,
	                        FT.DTA_EMISSAO AS DataEmissao,
	                        FT.DTA_VENCIMENTO AS DataVencimento,
	                        FT.BANCO AS Banco,
	                        FB.DES_BANCO AS DesBanco,
	                        FT.HISTORICO AS Historico,
	                        FT.BANCO_REMESSA AS BancoPagamento,
	                        FT.CODIGO_BARRA_COMP AS CodigoBarras,
	                        FT.DTA_AGENDAMENTO AS DataAgendamento,
                            FT.ORIGEM AS Origem,
                            FT.DEPARTAMENTO AS Departamento,
	                        COALESCE(FT.ENVIADO, 0) AS ControleBancario,
	                        COALESCE((SELECT FB2.DES_BANCO FROM FIN_BANCO FB2 WHERE FB2.EMPRESA = FT.EMPRESA
	                        AND FB2.REVENDA = FT.REVENDA AND FB2.BANCO = FT.BANCO_REMESSA), '') AS DesBancoPagamento,
                            CASE 
                                WHEN (FPS.ID_PAGAMENTO IS NOT NULL) AND (FPS.STATUS_PAGAMENTO NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN FPS.ID_PAGAMENTO
                                WHEN (FTS.ID IS NOT NULL) AND (FTS.STATUS NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN FTS.ID
                                ELSE NULL
                            END IdPagamentoStone,
                            CASE 
                                WHEN (FPS.ID_PAGAMENTO IS NOT NULL) AND (FPS.STATUS_PAGAMENTO NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN FPS.STATUS_PAGAMENTO
                                WHEN (FTS.ID IS NOT NULL) AND (FTS.STATUS NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN FTS.STATUS
                                ELSE NULL
                            END StatusPagamentoStone,
                            CASE 
                                WHEN (FPS.ID_PAGAMENTO IS NOT NULL) AND (FPS.STATUS_PAGAMENTO NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN 'B'
                                WHEN (FTS.ID IS NOT NULL) AND (FTS.STATUS NOT IN ('FAILED', 'REJECTED', 'EXPIRED', 'CANCELLED')) THEN 'T'
                                ELSE NULL
                            END TipoPagamento
                        FROM FIN_TITULO FT
	                        INNER JOIN FAT_CLIENTE FC ON
		                        (FC.CLIENTE = FT.CLIENTE)
	                        INNER JOIN FIN_BANCO FB ON
		                        (FB.EMPRESA = FT.EMPRESA
		                        AND FB.REVENDA = FT.REVENDA
		                        AND FB.BANCO = FT.BANCO)
	                        LEFT JOIN FIN_PAGAMENTO_STONE FPS ON
		                        (FPS.EMPRESA = FT.EMPRESA
		                        AND FPS.REVENDA = FT.REVENDA
		                        AND FPS.TITULO = FT.TITULO
		                        AND FPS.CLIENTE = FT.CLIENTE
		                        AND FPS.TIPO = FT.TIPO
		                        AND FPS.DUPLICATA = FT.DUPLICATA)
                            LEFT JOIN FIN_TRANSF_STONE FTS ON
                                (FTS.EMPRESA_TITULO = FT.EMPRESA
		                        AND FTS.REVENDA_TITULO = FT.REVENDA
		                        AND FTS.TITULO = FT.TITULO
		                        AND FTS.CLIENTE = FT.CLIENTE
		                        AND FTS.TIPO_TITULO = FT.TIPO
		                        AND FTS.DUPLICATA = FT.DUPLICATA)
                        WHERE 
	                        FT.TIPO = 'CP'
                            AND FT.EMPRESA = :Empresa
                            AND FT.REVENDA in :Revenda
                        ";

            if (Filtro.Titulo.HasValue)
            {
                select += " AND FT.TITULO = :Titulo ";
            }

            if (Filtro.Valor.HasValue)
            {
                select += " AND FT.VAL_TITULO = :Valor ";
            }

            if (Filtro.Banco.HasValue)
            {
                select += " AND FT.BANCO = :Banco ";
            }

            if (Filtro.Cliente.HasValue)
            {
                select += " AND FC.CLIENTE = :Cliente ";
            }

            // An empty status asks for titles without any bill payment row, a null status applies
            // no filter, and any other value must equal the stored status.
            if (Filtro.StatusPagamentoStone == "")
            {
                select += " AND FPS.STATUS_PAGAMENTO IS NULL ";
            }
            else if(Filtro.StatusPagamentoStone != null)
            {
                select += " AND FPS.STATUS_PAGAMENTO = :StatusPagamentoStone";
            }

            if (!string.IsNullOrEmpty(Filtro.Status))
            {
                select += " AND FT.STATUS = :Status";
            }

            select += " AND FT.DTA_EMISSAO >= :DataEmissaoIni AND FT.DTA_EMISSAO <= :DataEmissaoFim";
            select += " AND FT.DTA_VENCIMENTO >= :DataVencimentoIni AND FT.DTA_VENCIMENTO <= :DataVencimentoFim ";

            // Missing date bounds are filled with a fixed early date or DateTime.MaxValue so the
            // range always applies. Given bounds are widened to the first and last hour of their
            // day. This changes the caller's filter object, and it works because parameters bind
            // only when the query executes.
            if (!Filtro.DataEmissaoIni.HasValue)
            {
                Filtro.DataEmissaoIni = new DateTimeBeltaro(31, 12, 1899, 0, 0, 0).ToDateTime();
            }
            else
            {
                Filtro.DataEmissaoIni = Filtro.DataEmissaoIni.Value.PrimeiraHora();
            }

            if (!Filtro.DataEmissaoFim.HasValue)
            {
                Filtro.DataEmissaoFim = DateTime.MaxValue;
            }
            else
            {
                Filtro.DataEmissaoFim = Filtro.DataEmissaoFim.Value.UltimaHora();
            }

            if (!Filtro.DataVencimentoIni.HasValue)
            {
                Filtro.DataVencimentoIni = new DateTimeBeltaro(31, 12, 1899, 0, 0, 0).ToDateTime();
            }
            else
            {
                Filtro.DataVencimentoIni = Filtro.DataVencimentoIni.Value.PrimeiraHora();
            }

            if (!Filtro.DataVencimentoFim.HasValue)
            {
                Filtro.DataVencimentoFim = DateTime.MaxValue;
            }
            else
            {
                Filtro.DataVencimentoFim = Filtro.DataVencimentoFim.Value.UltimaHora();
            }

            return DbContext.ObterLista<PagamentoStoneDataModel>(select, Filtro);
        }

        /// <summary>
        /// Stores the barcode, paying bank, scheduled date and control flag typed for a title,
        /// found by its full key with type 'CP'.
        /// </summary>
        public void SalvaDadosPagamento(PagamentoStoneDataModel Payload)
        {
            string update = @"UPDATE FIN_TITULO SET 
                            CODIGO_BARRA_COMP = :CodigoBarras,
                            BANCO_REMESSA = :BancoPagamento,
                            DTA_AGENDAMENTO = :DataAgendamento,
                            ENVIADO = :ControleBancario
                           WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND TITULO = :Titulo
                            AND DUPLICATA = :Duplicata
                            AND TIPO = 'CP' 
                            AND CLIENTE = :Cliente";

            DbContext.Execute(update, Payload);
        }

        /// <summary>
        /// For each title: saves its payment data, finds the open-banking account linked to its
        /// paying bank, creates the payment remotely and stores the result. Processing stops at the
        /// first failure, and earlier titles stay created. The error is rethrown with the title and
        /// duplicate of the failing item. A bank without a linked account makes Find return null,
        /// and the property access that follows throws into that same catch.
        /// </summary>
        public void CriaMultiplosPagamentos(CriaMultiplosPagamentoRequest Payload)
        {
            string identifier = "";

            try
            {
                FinContaStoneModulo finContaStoneModulo = new FinContaStoneModulo();
                List<FinContaStoneModel> contas = finContaStoneModulo.BuscaListaContasStone(Payload.Empresa, Payload.Revenda);
                StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();

                foreach (var Pagamento in Payload.Pagamentos)
                {
                    identifier = $"{Pagamento.Titulo} - {Pagamento.Duplicata}";

                    SalvaDadosPagamento(Pagamento);

                    CriacaoPagamentoOpenBankingRequest pagamentoPostRequest = new CriacaoPagamentoOpenBankingRequest()
                    {
                        AccountId = contas.Find(item => item.Banco == Pagamento.BancoPagamento.Value).AccountId,
                        CodigoDeBarras = Pagamento.CodigoBarras,
                        DataAgendamento = Pagamento.DataAgendamento
                    };
                    CriacaoPagamentoOpenBankingResponse pagamentoResponse = stoneOpenBankingModulo.CriaPagamento(pagamentoPostRequest);

                    FinPagamentoStoneModel model = new FinPagamentoStoneModel()
                    {
                        Empresa = Pagamento.Empresa,
                        Revenda = Pagamento.Revenda,
                        Titulo = Pagamento.Titulo,
                        Duplicata = Pagamento.Duplicata,
                        Cliente = Pagamento.Cliente,
                        Tipo = "CP",
                        DataAgendamento = pagamentoResponse.ScheduledTo,
                        IdPagamento = pagamentoResponse.Id,
                        StatusPagamento = pagamentoResponse.Status,
                        CodigoDeBarras = pagamentoResponse.Barcode
                    };

                    // A title with no payment id gets a new row; otherwise its existing row is
                    // overwritten with the new payment.
                    if (string.IsNullOrEmpty(Pagamento.IdPagamentoStone))
                    {
                        InserePagamento(model);
                    }
                    else
                    {
                        AtualizaPagamento(model);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gerar pagamento para o título -  " + identifier + " -  " + ex.Message, new System.Diagnostics.StackTrace(), 412);
            }
        }

        /// <summary>
        /// Creates the payment remotely, then stores it without the cancel option, so an insert
        /// failure leaves the remote payment as it is and rethrows.
        /// </summary>
        public FinPagamentoStoneModel CriaArmazenaBanco(FinTituloChaveModel Filtro, CriacaoPagamentoOpenBankingRequest Payload)
        {
            StoneOpenBankingModulo modulo = new StoneOpenBankingModulo();

            CriacaoPagamentoOpenBankingResponse pagamento = modulo.CriaPagamento(Payload);

            FinPagamentoStoneModel model = MontaPagamentoStoneModel(Filtro, pagamento);
            // Set here because MontaPagamentoStoneModel copies only the key, id, status and
            // barcode.
            model.DataAgendamento = pagamento.ScheduledTo;

            InserePagamento(model);

            return model;
        }

        private FinPagamentoStoneModel MontaPagamentoStoneModel(FinTituloChaveModel Filtro, CriacaoPagamentoOpenBankingResponse PagamentoResponse)
        {
            return new FinPagamentoStoneModel()
            {
                Empresa = Filtro.Empresa,
                Revenda = Filtro.Revenda,
                Titulo = Filtro.Titulo,
                Duplicata = Filtro.Duplicata,
                Cliente = Filtro.Cliente,
                Tipo = Filtro.Tipo,
                IdPagamento = PagamentoResponse.Id,
                StatusPagamento = PagamentoResponse.Status,
                CodigoDeBarras = PagamentoResponse.Barcode
            };
        }

        /// <summary>
        /// Turns a received PIX entry into a receivable advance. A repeated identifier is refused,
        /// and the account must be linked to the given bank. Missing PIX identifiers or status are
        /// fetched from the account statement. The advance is created first, because its operation
        /// and title numbers go into the FIN_PIX_STONE row inserted last.
        /// </summary>
        public FinPixStoneModel CriaAdiantamento(CriaAdiantamentoStoneBankingRequest Payload)
        {
            string sql = "SELECT ID_ENTRADA FROM FIN_PIX_STONE WHERE ID_ENTRADA = :Identificador";
            var escalar = DbContext.ExecuteScalar<string>(sql, Payload);
            if (!string.IsNullOrEmpty(escalar))
            {
                throw new BeltaroException("Já existe um adiantamento criado para a transação com o identificador informado", new System.Diagnostics.StackTrace(), 412);
            }

            var keyExtratoEntrada = string.Empty;
            var keyTransacaoOpenBanking = string.Empty;
            var statusOpenBanking = string.Empty;

            FinContaStoneModulo modulo = new FinContaStoneModulo();
            FinContaStoneModel resultadoConsultaConta = modulo.BuscaContaStone(Payload.Empresa, Payload.Revenda, Payload.AccountId);

            if (resultadoConsultaConta != null)
            {
                // GetValueOrDefault(-1) makes an account without a bank never equal the requested
                // bank.
                if (!resultadoConsultaConta.Banco.GetValueOrDefault(-1).Equals(Payload.Banco))
                {
                    throw new BeltaroException($"Account Id informado não pertence ao banco {Payload.Banco}.", new System.Diagnostics.StackTrace(), 412);
                }
                
            }
            else
            {
                throw new BeltaroException("Account Id não encontrado. Vincule a conta à um banco no menu Financeiro > Integração > Stone Banking > Conta > Vinculo.", new System.Diagnostics.StackTrace(), 412);
            }

			keyExtratoEntrada = Payload.IdentificadorPix;
			keyTransacaoOpenBanking = Payload.IdentificadorTransacao;
			statusOpenBanking = Payload.Status;
            // When any of the three values is missing, all three are replaced with the values read
            // from the statement entry.
            if (string.IsNullOrEmpty(statusOpenBanking) || string.IsNullOrEmpty(keyExtratoEntrada) || string.IsNullOrEmpty(keyTransacaoOpenBanking))
            {
				StoneOpenBankingModulo stoneModulo = new StoneOpenBankingModulo();
				var dadosEntrada = (StoneBankingPixExtratoResponse)stoneModulo.ConsultaEntradaExtratoGenerico("pix_payment", Payload.Identificador);
                keyExtratoEntrada = dadosEntrada.OperationDetails.EndToEndId;
                keyTransacaoOpenBanking = dadosEntrada.OperationDetails.TransactionId;
                statusOpenBanking = dadosEntrada.Status;
			}

            sql = @"INSERT INTO FIN_PIX_STONE 
                                    (ID_ENTRADA, ID_PIX, ACCOUNT_ID, EMPRESA, REVENDA, VALOR, CLIENTE, DTA_OPERACAO, TIPO, STATUS, ID_TRANSACAO, TITULO, OPERACAO)
                                VALUES
                                    (:IdentificadorEntrada, :IdentificadorPix, :AccountId, :Empresa, :Revenda, :Valor, :Cliente, :DataOperacao, :Tipo, :Status, :IdentificadorTransacao, :Titulo, :Operacao)";

            // The PIX identifier is put in front of the caller's history text, and the advance is
            // always created with a single installment.
            Payload.Historico = $"Recebimento referente ao pagamento via PIX de identificador [{Payload.Identificador}]. {Payload.Historico}";
			Payload.Parcelas = 1;
            AdiantamentoTEFResponse response = new TituloReceberModulo().CriaAdiantamentoTEF(Payload);

            FinPixStoneModel retorno = new FinPixStoneModel()
            {
                IdentificadorEntrada = Payload.Identificador,
                AccountId = Payload.AccountId,
                Empresa = Payload.Empresa,
                Revenda = Payload.Revenda,
                Valor = Payload.Valor,
                Cliente = Payload.Cliente,
                DataOperacao = Payload.DataOperacao.GetValueOrDefault(DateTime.Now),
                Tipo = 'R',
                Operacao = response.Operacao,
                Titulo = response.Titulo,
                IdentificadorPix = keyExtratoEntrada,
                IdentificadorTransacao = keyTransacaoOpenBanking,
                Status = statusOpenBanking
            };

            DbContext.Execute(sql, retorno);

            return retorno;
        }
    }
}

/*
 * Records and cancels balance entries for a client by storing them as advance titles of type 'AD'
 * in FIN_TITULO, then posting the matching accounting and cash/bank entries. Posting runs in a
 * fixed order. The next operation and title numbers are fetched, the operation is registered, and
 * the cross reference is looked up. The advance is then inserted under a transaction, and only
 * after commit are the accounting and cash/bank postings made. Cancelling reads back the title's
 * stored operation, user and emission date, marks the title 'CA', and reverses the postings with
 * that same operation, while failures while posting are rethrown as a plain Exception carrying the
 * inner message.
 */
using System;
using System.Data;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Responses;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    public class LancamentoSaldoModulo
    {
        /// <summary>
        /// Connection used for the transaction around the advance insert and for the cancel update;
        /// the number lookup and the cancel read go through Conexao.GetInstance() instead.
        /// </summary>
        readonly Conexao con;
        /// <summary>
        /// Shared by posting and cancelling for the cross reference lookup, the accounting and
        /// cash/bank postings, and the cleanup after a failed posting.
        /// </summary>
        readonly ContabilidadeModulo contabilidade = new ContabilidadeModulo();

        public LancamentoSaldoModulo()
        {
            this.con = new Conexao();
        }

        public LancamentoSaldoResponse PostLancamentoSaldo(LancamentoSaldoModel lancamentoSaldo)
        {
            return IncluiLancamentoSaldo(lancamentoSaldo);
        }

        /// <summary>
        /// Returns the next title number for this client's advances under the company and dealer:
        /// the highest TITULO of type 'AD' plus one, or 1 when the client has none, since coalesce
        /// turns the null max into 0. For existing titles 3 and 7 it returns 8.
        /// </summary>
        private int buscaProximoLancamento(int empresa, int revenda, int cliente)
        {
            string sql = $@"select coalesce(max(TITULO),0)+1 PRXNUMERO
                                  from FIN_TITULO
                                 where EMPRESA = {empresa}
                                   and REVENDA = {revenda}
                                   and TIPO    = 'AD'
                                   and CLIENTE = {cliente}";

            DataTable dtRetorno = Conexao.GetInstance().GetData(sql).Tables[0];

            // The aggregate query yields one row even with no matches; this guard still answers 1
            // if the table comes back empty.
            if (dtRetorno.Rows.Count == 0)
            {
                return 1;
            }

            return int.Parse(dtRetorno.Rows[0]["PRXNUMERO"].ToString());
        }

        /// <summary>
        /// Builds an advance from the balance entry and writes it, then posts accounting and
        /// cash/bank, returning the new title number and a success message in the response.
        /// </summary>
        private LancamentoSaldoResponse IncluiLancamentoSaldo(LancamentoSaldoModel lancamentoSaldo)
        {
            FuncoesGerais FuncoesGlobais = new();
            FinanceiroModulo FinanceiroModulo = new();
            AdiantamentoModulo AdiantamentoModulo = new();
            AdiantamentoModel adiantamento = new();
            LancamentoSaldoResponse lancamentoSaldoResponse = new();

            // At least one of Caixa or Banco must be set; both are passed to the cross reference
            // lookup and copied into the advance.
            if (!lancamentoSaldo.Caixa.HasValue && !lancamentoSaldo.Banco.HasValue)
            {
                throw new Exception("Caixa ou banco tem que ser informado.");
            }

            // The operation number ties together the advance, its accounting posting and its
            // cash/bank posting, and it is what a later cancel reads back from FIN_TITULO.
            int operacao = FuncoesGlobais.BuscaProximoNumero(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, "GER_OPERACAO", "OPERACAO");
            int proximoLancamento = buscaProximoLancamento(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, lancamentoSaldo.Cliente);
            // The operation is registered before the transaction below is opened.
            FinanceiroModulo.GravaNovaOperacao(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, operacao, lancamentoSaldo.Usuario);

            // The cross reference fetched here is stored on the advance as RefCruzada and
            // RevendaRefCruzada.
            BuscaRefCruzadaResponse refCruzada = contabilidade.BuscaCruzada(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, lancamentoSaldo.Caixa, lancamentoSaldo.Banco,
                                                                            lancamentoSaldo.Origem, "AD", "LC", lancamentoSaldo.TipoCobranca,
                                                                            lancamentoSaldo.PagarReceber, lancamentoSaldo.Usuario);

            adiantamento.Empresa = lancamentoSaldo.Empresa;
            adiantamento.Revenda = lancamentoSaldo.Revenda;
            adiantamento.Titulo = proximoLancamento;
            // The installment is fixed at "00"; the cancel lookup and update filter on this same
            // value.
            adiantamento.Duplicata = "00";
            adiantamento.Cliente = lancamentoSaldo.Cliente;
            adiantamento.TipoCobranca = lancamentoSaldo.TipoCobranca;
            adiantamento.Caixa = lancamentoSaldo.Caixa;
            adiantamento.Banco = lancamentoSaldo.Banco;
            adiantamento.Transacao = lancamentoSaldo.Transacao;
            adiantamento.Grupo = lancamentoSaldo.Grupo;
            adiantamento.Origem = lancamentoSaldo.Origem;
            adiantamento.PagarReceber = lancamentoSaldo.PagarReceber;
            adiantamento.PlanoProposta = lancamentoSaldo.PlanoContrato;
            adiantamento.Historico = lancamentoSaldo.Historico;
            adiantamento.Usuario = lancamentoSaldo.Usuario;
            adiantamento.ValorTitulo = lancamentoSaldo.ValorLancamento;
            adiantamento.Departamento = lancamentoSaldo.Departamento;
            adiantamento.DataContabil = lancamentoSaldo.DataLancamento;
            adiantamento.DataEmissao = lancamentoSaldo.DataLancamento;
            adiantamento.DataVencimento = lancamentoSaldo.DataVencimento;
            adiantamento.RevendaRefCruzada = refCruzada.revendaIntegracao;
            adiantamento.RefCruzada = refCruzada.refCruzada;

            // Only the advance insert is inside this transaction; on failure it is rolled back and
            // the message rethrown before any posting below has run.
            con.IniciaTransacao();

            try
            {
                AdiantamentoModulo.IncluiAdiantamento(adiantamento, operacao);
                con.FazCommit();
            }
            catch (Exception ex)
            {
                con.FazRollback();
                throw new Exception(ex.Message);
            }

            // Each status stays 0 until its posting call returns, which is what the catch below
            // checks to decide on cleanup.
            int statusContab = 0;
            int statusCaixaBancos = 0;

            try
            {
                // The operation number is passed as both the first and last operation of the
                // range.
                statusContab = contabilidade.LancaContabilidade(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, lancamentoSaldo.Usuario, operacao, operacao, "A").status;
                statusCaixaBancos = contabilidade.LancaCaixaBancos(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda,
                                                                   lancamentoSaldo.Revenda, lancamentoSaldo.Usuario,
                                                                   operacao, operacao, 1, lancamentoSaldo.DataLancamento,
                                                                   "A");
                lancamentoSaldoResponse.Mensagem = "Título incluído com sucesso!";
                lancamentoSaldoResponse.TituloCriado = proximoLancamento.ToString();
            }
            catch (Exception ex)
            {
                // RemoverRegistro runs only if a posting call already returned a nonzero status;
                // if LancaContabilidade itself throws, both are still 0 and nothing is removed.
                // The exception is rethrown as a new Exception holding only its message.
                if (statusContab != 0 || statusCaixaBancos != 0)
                {
                    contabilidade.RemoverRegistro(lancamentoSaldo.Empresa, lancamentoSaldo.Revenda, proximoLancamento, operacao);
                }
                throw new Exception(ex.Message);
            }
            return lancamentoSaldoResponse;
        }

        /// <summary>
        /// Cancels the advance title: reads its operation, user and emission date, sets STATUS to
        /// 'CA' with today's date as the cancel date, then reverses the postings.
        /// </summary>
        public string CancelarLancamentoSaldo(CancelamentoSaldoModel cancelamento)
        {
            string sql = $@"SELECT ft.OPERACAO, ft.USUARIO, ft.DTA_EMISSAO FROM FIN_TITULO ft 
                                                                            WHERE ft.TIPO = 'AD'
                                                                                AND ft.DUPLICATA = 00 
                                                                                AND ft.EMPRESA = {cancelamento.Empresa} 
                                                                                AND ft.REVENDA = {cancelamento.Revenda} 
                                                                                AND CLIENTE = {cancelamento.Cliente} 
                                                                                AND ft.TITULO = {cancelamento.Titulo}";

            // These values are read before the update; the reversal uses the title's original
            // operation and user, and its emission date for the cash/bank entry.
            ConsultaLancamentoSaldoResponse resultado = Conexao.GetInstance().Obter<ConsultaLancamentoSaldoResponse>(sql);

            // The update is limited to type 'AD' and installment "00" like the lookup, so it
            // matches only the advance title with this company, dealer, title number and client.
            string sqlUpdate = @"UPDATE FIN_TITULO SET STATUS = 'CA', DTA_CANCELAMENTO = " + CNPUtils.DataHoraPSql(DateTime.Now.Date, Conexao.GetInstance().BancoDeDados) + @"
                                                                WHERE EMPRESA = :Empresa 
                                                                AND REVENDA = :Revenda
                                                                AND TITULO = :Titulo 
                                                                AND CLIENTE = :Cliente
                                                                AND TIPO = 'AD'
                                                                AND DUPLICATA = 00";

            con.Execute(sqlUpdate, new
            {
                Empresa = cancelamento.Empresa,
                Revenda = cancelamento.Revenda,
                Titulo = cancelamento.Titulo,
                Cliente = cancelamento.Cliente
            });

            // Both reversal calls reuse the operation number recorded at posting time, the same
            // value passed to these methods when the entry was posted.
            contabilidade.LancaContabilidade(cancelamento.Empresa, cancelamento.Revenda, resultado.Usuario, resultado.Operacao, resultado.Operacao, "E");
            contabilidade.LancaCaixaBancos(cancelamento.Empresa, cancelamento.Revenda,
                                            cancelamento.Revenda, resultado.Usuario,
                                            resultado.Operacao, resultado.Operacao, 1,
                                            resultado.Dta_Emissao, "C");

            return "Título cancelado/exluído";
        }
    }
}

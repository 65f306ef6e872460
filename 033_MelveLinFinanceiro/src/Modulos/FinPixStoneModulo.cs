/*
 * Records a Pix payment from a stored Stone payment against its receivable title. It loads the
 * payment by id, finds the matching title and resolves a cross reference. Inside one transaction
 * it then generates an operation number, takes the next payment number and inserts the payment
 * row. Only after the commit does it post accounting and, if that returns status 0, mark the title
 * with status "PT". The three helper modules are built on this module's DbContext, and the
 * transaction object is passed explicitly to each call that must join it.
 */
using System;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Financeiro.Modulos
{
    public class FinPixStoneModulo : BaseModulo
    {
        private readonly FinPagamentoStoneModulo finPagamentoStoneModulo;
        private readonly FinTituloPagamentoModulo finTituloPagamentoModulo;
        private readonly FinTituloModulo finTituloModulo;


        /// <summary>
        /// Each helper receives this module's DbContext, so their work runs on the same context the
        /// transaction is begun from.
        /// </summary>
        public FinPixStoneModulo() {
            finPagamentoStoneModulo = new FinPagamentoStoneModulo(DbContext);
            finTituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            finTituloModulo = new FinTituloModulo(DbContext);
        }

        public void ExecutaPagamentoTitulo(PagamentoTituloModel Pagamento) 
        {
            // The catch block sets sErro and then always rethrows, so the check before posting
            // accounting only ever runs with sErro empty.
            string sErro = string.Empty;          
            
            FinPagamentoStoneModel filter = finPagamentoStoneModulo.SelecionaPagamentoPorId(Pagamento.Id);

            // An unknown payment id ends the call silently, whereas a missing title or cross
            // reference throws.
            if (filter == null)
                return; 

            // SingleOrDefault yields null when no title matches the key fields and throws when
            // more than one does.
            var titulo = finTituloModulo.ConsultaTitulo(new DTO.Requests.Financeiro.ConsultaTituloRequest() 
            {
                Empresa = filter.Empresa,
                Revenda = filter.Revenda,
                Titulo = filter.Titulo,
                Duplicata = filter.Duplicata,
                Tipo = filter.Tipo,
                Cliente = filter.Cliente
            }).SingleOrDefault();

            if (titulo == null)
                throw new BeltaroException("Erro: Título não encontrado");

            // A null Banco is sent as -1, and a refCruzada of -1 in the result means no cross
            // reference was found.
            var result = new ContabilidadeModulo().BuscaCruzada(filter.Empresa, filter.Revenda, -1, titulo.Banco ?? -1, titulo.Origem, "AD", "PG", titulo.TipoCobranca, "", Pagamento.Usuario);

            if (result.refCruzada == -1)
                throw new BeltaroException("Referencia cruzada não encontrada: " + result.mensagem + " - " + result.vMensagemErro);

            // Both start at -1 so they are definitely assigned, because vOperacao is also needed
            // after the try block for accounting.
            int vOperacao = -1, vProxNroPgto = -1;

            System.Data.IDbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                // The operation number is generated inside the transaction, so a failed insert
                // rolls it back together with the payment.
                vOperacao = finTituloModulo.GeraOperacao(filter.Empresa, Pagamento.Usuario, filter.Revenda, transaction);

                vProxNroPgto = finPagamentoStoneModulo.BuscaProximoNumeroPagamento(filter.Empresa, filter.Revenda, filter.Titulo, filter.Cliente, filter.Duplicata, transaction);

                finTituloPagamentoModulo.InserePagamento(new FinTituloPagamentoModel
                {
                    Empresa = filter.Empresa,
                    Revenda = filter.Revenda,
                    Cliente = filter.Cliente,
                    Duplicata = filter.Duplicata,
                    Titulo = filter.Titulo,
                    Tipo = filter.Tipo,
                    NroPagamento = vProxNroPgto,
                    TipoCobranca = titulo.TipoCobranca,
                    Caixa = titulo.Caixa,
                    Departamento = titulo.Departamento,
                    Banco = titulo.Banco == -1 ? null : titulo.Banco,
                    DataPagamento = Pagamento.DataPagamento.Date,
                    DataContabil = Pagamento.DataPagamento.Date,
                    ValPagamento = Pagamento.Valor,
                    ValAcrescimo = 0.00m,
                    ValBonus = 0.00m,
                    ValContribuicao = 0.00m,
                    ValDesconto = 0.00m,
                    ValFloorPlan = 0.00m,
                    ValHoldBack = 0.00m,
                    ValMulta = 0.00m,
                    RevendaPagamento = filter.Revenda,
                    Operacao = vOperacao,
                    Usuario = Pagamento.Usuario,
                    Grupo = Pagamento.Grupo,
                    Transacao = Pagamento.Transacao,
                    RefCruzada = result.refCruzada
                }, transaction);

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // A failing rollback is only logged, so the original exception is still the one
                // reported to the caller.
                try
                {
                    transaction.Rollback();
                }
                catch (Exception ex2)
                {
                    // The async log call is not awaited, so execution goes on to rethrow without
                    // waiting for the write.
                    SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                    {
                        Descricao = "Erro ao realizar rollback",
                        Processo = EnumListaProcessos.FinReceberMaquinetas,
                        Operacao = (int)OperacaoLog.Alteracao,
                    }, ex2);
                }

                sErro = ex.Message;
                // Only the original message is kept, wrapped in a new BeltaroException.
                throw new BeltaroException(sErro);
            }

            if (string.IsNullOrEmpty(sErro))
            {
                // Builds a semicolon-separated text from a fixed prefix, the current local time,
                // the "AD" code and the user, which is passed to LancaContabilidade.
                string issueBought = $"RE;{DateTime.Now};{"AD"};{Pagamento.Usuario}";

                // This runs after the commit, so a non-zero status throws while the inserted
                // payment stays committed, and a null title operation is sent as -1.
                if (new ContabilidadeModulo().LancaContabilidade(filter.Empresa, filter.Revenda, Pagamento.Usuario, vOperacao, titulo.Operacao ?? -1, "P", issueBought, 0, filter.Duplicata, result.refCruzada, filter.ToString()).status == 0)
                {
                    string query = @"UPDATE FIN_TITULO SET ENVIADO = 2, STATUS = :Status WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo
                         AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente AND TIPO = :Tipo";

                    // The status update runs without the transaction, on the DbContext directly.
                    DbContext.Execute(query, new
                    {
                        Empresa = filter.Empresa,
                        Revenda = filter.Revenda,
                        Titulo = filter.Titulo,
                        Duplicata = filter.Duplicata,
                        Cliente = filter.Cliente,
                        Status = "PT",
                        Tipo = "AD"
                    }); 
                }
                else
                    throw new BeltaroException("Erro: integração contábil");
            }
        }
    }
}

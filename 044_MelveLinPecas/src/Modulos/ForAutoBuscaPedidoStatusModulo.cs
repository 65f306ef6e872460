/*
 * Records status changes of a parts order in FOR_AUTO_BUSCA_PEDIDO_STATUS, keeping one status row
 * in Dados that Insert, Update and Delete all bind as their parameters.
 * ValidaDadosParaInsercaoForAutoBuscaPedidoStatus decides what happens for a contact. For a FORD
 * dealer with the integration switched on, it looks up the order number, fills Dados.OrderId,
 * inserts the status and then updates the contact or the client's credit row, depending on the
 * origin. For any other brand it passes the client to RenLimiteCreditoModulo.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Pecas.Modulos
{
    public class ForAutoBuscaPedidoStatusModulo : BaseModulo
    {
        /// <summary>
        /// Readonly fixes only the reference: properties such as OrderId are still set afterwards,
        /// before Insert runs.
        /// </summary>
        public readonly ForAutoBuscaPedidoStatusModel Dados;

        /// <summary>
        /// A missing date takes the current time, and the sent flag defaults to 'N'. The order id may be left out when
        /// ValidaDadosParaInsercaoForAutoBuscaPedidoStatus finds it for the contact.
        /// </summary>
        public ForAutoBuscaPedidoStatusModulo(int empresa, int revenda, string status, long orderId = 0, DateTime? dataStatus = null, char? enviadoAutoBusca = 'N')
        {
            Dados = new ForAutoBuscaPedidoStatusModel() { Empresa = empresa, Revenda = revenda, OrderId = orderId, Status = status, DtaStatus = dataStatus ?? DateTime.Now, EnviadoAutoBusca = enviadoAutoBusca };
        }

        public void Insert()
        {
            const string consulta = @"INSERT INTO FOR_AUTO_BUSCA_PEDIDO_STATUS (EMPRESA, REVENDA, ORDER_ID, STATUS, DTA_STATUS, ENVIADO_AUTO_BUSCA) VALUES (:Empresa, :Revenda, :OrderId, :Status, :DtaStatus, :EnviadoAutoBusca)";

            DbContext.Execute(consulta, Dados);
        }

        public void Update()
        {
            // The WHERE uses the same three key values that SET writes, so the key columns keep
            // their values and only STATUS, DTA_STATUS and ENVIADO_AUTO_BUSCA change on the
            // matched rows.
            const string consulta = @"UPDATE FOR_AUTO_BUSCA_PEDIDO_STATUS SET EMPRESA = :Empresa, REVENDA = :Revenda, ORDER_ID = :OrderId, STATUS = :Status, DTA_STATUS = :DtaStatus, ENVIADO_AUTO_BUSCA = :EnviadoAutoBusca
                         WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ORDER_ID = :OrderId";

            DbContext.Execute(consulta, Dados);
        }

        public void Delete()
        {
            // Removes every status row that shares Dados' company, dealer and order id; if OrderId
            // is still 0, that means rows stored with order 0.
            const string consulta = @"DELETE FROM FOR_AUTO_BUSCA_PEDIDO_STATUS
                         WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ORDER_ID = :OrderId";

            DbContext.Execute(consulta, Dados);
        }

        //passar parâmetros origem = 1 - CRM; origem = 2 - Cliente
        public void ValidaDadosParaInsercaoForAutoBuscaPedidoStatus(long contato, int origem)
        {
            try
            {
                string marcaPlr = GerRevendaModulo.BuscaGerRevenda(Dados.Empresa, Dados.Revenda, "MARCA");

                // The comparison is exact and case-sensitive, so any other spelling takes the else
                // branch.
                if (marcaPlr == "FORD")
                {
                    // A null result counts as 'N', so only an explicit 'S' lets the flow below
                    // run.
                    var buscaPefAutobusca = DbContext.ObterScalar<char?>("SELECT INTEGRA_AUTO_BUSCA FROM FOR_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda", new { empresa = Dados.Empresa, revenda = Dados.Revenda }) ?? 'N';

                    long? orderId = 0;

                    if (buscaPefAutobusca == 'S')
                    {

                        orderId = new PecAutoBuscaModulo().NumeroDeOrdemAutoBusca(Dados.Empresa, Dados.Revenda, contato);

                        // A null or non-positive order number skips the insert and every step
                        // after it, so no status row is written.
                        if (orderId > 0)
                        {
                            Dados.OrderId = (long)orderId;

                            Insert();

                            // Any origin other than 1 or 2 stops after the insert.
                            if (origem == 1) //CRM
                            {
                                DbContext.Execute(
                                    @"UPDATE CAC_CONTATO SET STATUS_AUTO_BUSCA = :status, DTA_STATUS_AUTO_BUSCA = :dataAtual 
                                     WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato", new { status = Dados.Status, empresa = Dados.Empresa, revenda = Dados.Revenda, contato, dataAtual = DateTime.Now }); //CONTATO retornado da tabela CAC_CONTATO
                            }
                            else if (origem == 2) //Cliente
                            {
                                // A contact with no client joined to FAT_CLIENTE gives 0, which is
                                // then used as the client key for the credit checks below.
                                var clienteAutoBusca = DbContext.ObterScalar<int?>("SELECT CC.CLIENTE FROM CAC_CONTATO CC JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE WHERE CC.CONTATO = :contato", new { contato }) ?? 0;
                                var existeAutoBuscaCredito = DbContext.ObterScalar<int?>("SELECT CLIENTE FROM FOR_AUTO_BUSCA_CREDITO WHERE CLIENTE = :cliente", new { cliente = clienteAutoBusca }) ?? 0;

                                // An existing credit row gets DATA_ENVIO cleared instead of a
                                // second row being added, and the method returns early.
                                if (existeAutoBuscaCredito > 0)
                                {
                                    DbContext.Execute("UPDATE FOR_AUTO_BUSCA_CREDITO SET DATA_ENVIO = NULL WHERE CLIENTE = :cliente", new { cliente = existeAutoBuscaCredito });
                                    return;
                                }

                                DbContext.Execute("INSERT INTO FOR_AUTO_BUSCA_CREDITO (CLIENTE) VALUES (:cliente)", new { cliente = clienteAutoBusca });
                            }
                        }
                    }
                }
                else
                {
                    var cliente = new CacContatoModulo().ObterCliente(Dados.Empresa, Dados.Revenda, contato);

                    // A null client becomes 0 through GetValueOrDefault before it is passed on.
                    new RenLimiteCreditoModulo(null).AtualizaTabelaRenLimiteCreditoPlr(Dados.Empresa, Dados.Revenda, marcaPlr, cliente.GetValueOrDefault(), origem); //origem = 1 -Acao CRM; origem = 2 - Acao no ato de gravar o cliente
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from Insert or the credit writes, is rethrown as
                // BeltaroException, which carries only the original message text.
                throw new BeltaroException("Erro ao incluir alteração de status na tabela de status de pedido", ex.Message);
            }
        }
    }
}

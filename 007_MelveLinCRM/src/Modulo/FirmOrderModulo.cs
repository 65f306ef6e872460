/*
 * Reads and writes the firm-order state of vehicle proposals and orders, and records a firm-order
 * activity. Writes go through the injected DbContext when the module was built with a non-null
 * transaction, and otherwise through the shared Conexao instance. The status read always uses
 * Conexao. Failures are rethrown with a message naming the table or field involved.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using System.Diagnostics;

namespace MelveLin.CRM.Modulo
{
    public class FirmOrderModulo : BaseModulo
    {
        /// <summary>
        /// Indica se irá utilizar o BaseModulo (DbContext) ou o Conexão
        /// </summary>
        private bool UsaBaseModulo { get; set; }

        /// <summary>
        /// Transacao no <see cref="DbContext"/>.
        /// </summary>
        private IDbTransaction DbContextTransacao { get; set; }

        /// <summary>
        /// Construtor do módulo sem injeção
        /// </summary>
        public FirmOrderModulo() : this(null) { }

        /// <summary>
        /// Leaves UsaBaseModulo false, so writes go through Conexao even though a context is
        /// passed.
        /// </summary>
        public FirmOrderModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Contrutor do módulo com injeção de dependência
        /// </summary>

        public FirmOrderModulo(IMelveLinDbContext _dbContext, IDbTransaction dbContextTransacao) : base(_dbContext)
        {
            // A null transaction here behaves like the one-argument constructor.
            this.UsaBaseModulo = dbContextTransacao is not null;
            this.DbContextTransacao = dbContextTransacao;
        }

        public StatusFirmOrder ObterStatusFirmOrder(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                // Stays N when no row is found or the conditions below fail.
                var resultado = new StatusFirmOrder();
                resultado.FirmOrder = "N" ;

                // The ids are interpolated integers, and FIRM_ORDER and CHASSI_CONFIRMADO are
                // coalesced to N.
                string consulta = $@"select CF.TEMPERATURA,
                                    coalesce(VPR.FIRM_ORDER, 'N') as FIRM_ORDER,
                                    VP.CHASSI,
                                    coalesce(VP.CHASSI_CONFIRMADO, 'N') as CHASSI_CONFIRMADO
                               from VEI_PEDIDO VP 
                              inner join VEI_PROPOSTA VPR on (VP.PEDIDO = VPR.PEDIDO and VP.EMPRESA = VPR.EMPRESA  and VP.REVENDA_ORIGEM = VPR.REVENDA)
                              inner join CAC_FICHA CF on (CF.EMPRESA = VPR.EMPRESA and CF.REVENDA = VPR.REVENDA and CF.CONTATO_PRINCIPAL = VPR.CONTATO)
                              where VPR.EMPRESA = {Empresa}
                                and VPR.REVENDA = {Revenda}
                                and CF.FICHA = {Ficha}";

                var dtResultado = Conexao.GetInstance().GetData(consulta);

                // Only the first row is read, even when several orders match.
                if (dtResultado.Tables[0].Rows.Count > 0)
                {
                    // Firm order is reported only when TEMPERATURA is U and FIRM_ORDER is S. Only
                    // then are the chassis fields filled, and Chassi stays unset when it is empty.
                    if (!string.IsNullOrEmpty(dtResultado.Tables[0].Rows[0]["TEMPERATURA"].ToString()) &&
                        !string.IsNullOrEmpty(dtResultado.Tables[0].Rows[0]["FIRM_ORDER"].ToString()) &&
                       dtResultado.Tables[0].Rows[0]["TEMPERATURA"].ToString() == "U" &&
                       dtResultado.Tables[0].Rows[0]["FIRM_ORDER"].ToString() == "S")
                    {
                        resultado.FirmOrder = "S";
                        resultado.ChassiConfirmado = dtResultado.Tables[0].Rows[0]["CHASSI_CONFIRMADO"].ToString();
                        if (!string.IsNullOrEmpty(dtResultado.Tables[0].Rows[0]["CHASSI"].ToString()))
                            resultado.Chassi = dtResultado.Tables[0].Rows[0]["CHASSI"].ToString();
                    }
                }
                return resultado;
            }
            catch (Exception err)
            {
                // Only the message text of the inner error is kept.
                throw new Exception("Falha Buscar status de Firm-Order. " + err.Message);
            }
        }


        public void AtualizaPropostaFirmOrder(int Empresa, int Revenda, int Proposta, string FirmOrder)
        {
            try
            {
                // These checks throw inside the try, so their messages reach the caller prefixed
                // by the catch below.
                if (Empresa == 0)
                    throw new Exception("Falta parâmetro Empresa.");
                if (Revenda == 0)
                    throw new Exception("Falta parâmetro Revenda.");
                if (Proposta == 0)
                    throw new Exception("Falta parâmetro Proposta.");

                string sqlUpdate = $@"update VEI_PROPOSTA
                                   set FIRM_ORDER = :FirmOrder
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}
                                   and PROPOSTA = {Proposta}";

                // Uses the transaction given to the constructor, while the order methods take one
                // per call.
                if (UsaBaseModulo)
                    DbContext.Execute(sqlUpdate, new { FirmOrder }, this.DbContextTransacao);
                else
                    Conexao.GetInstance().ManipulasiData(sqlUpdate, new { FirmOrder });
            }
            catch (Exception err)
            {
                throw new Exception("Falha ao atualizar VEI_PROPOSTA.FIRM_ORDER " + err.Message);
            }

        }

        public void AtualizaPedidoSituacao(int empresa, int pedido, int situacao, bool LimpaPedidoFabrica = false, IDbTransaction transaction = null)
        {
            try
            {
                var sqlupdate = @"update VEI_PEDIDO 
                                  set SITUACAO = :situacao ";
                // Placed before the WHERE clause, so PEDIDO_FABRICA is cleared in the same
                // statement.
                if (LimpaPedidoFabrica)
                    sqlupdate += ", PEDIDO_FABRICA = null";

                sqlupdate += @" where EMPRESA = :empresa
                                  and PEDIDO = :pedido ";

                if (UsaBaseModulo)
                    DbContext.Execute(sqlupdate, new { situacao, empresa, pedido }, transaction);
                else
                    Conexao.GetInstance().ManipulasiData(sqlupdate, new { situacao, empresa, pedido });
            }
            catch (Exception ex)
            {
                // The passed transaction is rolled back through DbContext on either path before
                // the error is rethrown.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Falha ao atualizar a Situação na tabela VEI_PEDIDO.",
                    ex.ToString(), new StackTrace(true));
            }
        }

        public void AtualizaPedidoOrdemPedido(int Empresa, int Pedido, int? OrdemPedido = null, IDbTransaction transaction = null)
        {
            try
            {
                // Only orders whose ORDEM_PEDIDO is already positive change. With the default null
                // argument, the column is set to null.
                var sqlupdate = @"update VEI_PEDIDO 
                                  set ORDEM_PEDIDO = :OrdemPedido
                                where EMPRESA = :Empresa 
                                  and PEDIDO = :Pedido
                                  and ORDEM_PEDIDO > 0 ";

                if (UsaBaseModulo)
                    DbContext.Execute(sqlupdate, new { Empresa, Pedido, OrdemPedido }, transaction);
                else
                    Conexao.GetInstance().ManipulasiData(sqlupdate, new { Empresa, Pedido, OrdemPedido });
            }
            catch (Exception ex)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Falha ao atualizar a Ordem do pedido na tabela VEI_PEDIDO.ORDEM_PEDIDO ",
                    ex.ToString(), new StackTrace(true));
            }
        }

        public void GravaEventoFirmOrder(int Empresa, int Revenda, long Contato , long Ficha, string Observacao)
        {

            // Logged as an activity of type PFO with status R, done now, with no scheduled date
            // and Integrado set to N.
            var atividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = "PFO",
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DateTime.Now,
                Observacao = Observacao,
                Integrado = "N"
            };

            // The activity module is built without this module's context or transaction.
            var atividadeModel = new CacAtividadeModulo();
            atividadeModel.PostCacAtividade(atividade);
        }
    }
}

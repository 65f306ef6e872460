/*
 * Reads and changes the workshop budget rows in OFI_ORCAMENTO, which are keyed by empresa, revenda
 * and contato and usually also by NRO_ORCAMENTO, and checks new service values against the
 * approved labour amount. The two approval checks follow the same path: they read VAL_APROVADO_MO
 * through GER_APROVACAO, choose the service-order or requested-service table, sum the existing
 * services and add the new value. Situation updates use 0, 1 and 8, and 8 is what CancelaOrcamento
 * writes. Most methods take an optional transaction and pass it to every query, so the callers
 * decide the atomicity. The last helpers handle pending parts, committed-stock moves and
 * back-order quantities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
        #region Métodos

        /// <summary>
        /// List.Contains uses the model's Equals, so whether a matching copy counts or only the
        /// same instance depends on how PecasOrcamentoModel defines equality.
        /// </summary>
        public bool MathPecaRemovida(PecasOrcamentoModel peca)
        {
            return this.PecasRemovidas.Contains(peca);
        }

        public bool MathServicoRemovido(ServicosOrcamentoModel servico)
        {
            return this.ServicosRemovidos.Contains(servico);
        }

        /// <summary>
        /// Método para análisar se os itens do orçamento que estão sendo incluídos ou editados estão dentro do valor aprovado do orçamento
        /// <para>Retorna false quando a somatória do item em questão com os itens já aprovados ultrapassa o valor aprovado pelo cliente</para>
        /// </summary>
        public bool obterLiberacaoOrcamentoServico(int empresa,
            int revenda,
            long contato,
            long nroOrcamento,
            double valorNovoServico,
            string tipoItem = "S",
            IDbTransaction transaction = null)
        {
            // The APROVADO flag decides everything below: only a budget flagged "S" is checked
            // against an approved amount.
            string sql = @"Select APROVADO from OFI_ORCAMENTO
                          where EMPRESA = :pEmpresa
                            and REVENDA = :pRevenda
                            and CONTATO = :pContato
                            and NRO_ORCAMENTO = :pOrcamento";

            string aprovado = this.DbContext.ObterScalar<string>(sql, new { pEmpresa = empresa, pRevenda = revenda, pContato = contato, pOrcamento = nroOrcamento }, transaction);

            // A budget that is not yet approved has no ceiling, so any item is allowed.
            if (aprovado != "S")
            {
                return true;
            }

            // On an approved budget, part items ("P") are always refused and only service items go
            // on to the value check.
            if (tipoItem == "P" && aprovado == "S")
            {
                return false;
            }

            // A zero-valued service on an approved budget is refused before any sum is computed.
            if (valorNovoServico.IsEqual(0))
            {
                return false;
            }

            // The ceiling is the labour amount of the approval record that the budget points to
            // through its APROVACAO column.
            sql = @"Select GAP.VAL_APROVADO_MO
                       from GER_APROVACAO GAP,
                            OFI_ORCAMENTO OOR
                      where GAP.EMPRESA   = OOR.EMPRESA
                        and GAP.REVENDA   = OOR.REVENDA
                        and GAP.CONTATO   = OOR.CONTATO
                        and GAP.APROVACAO = OOR.APROVACAO
                        and OOR.EMPRESA   = :pEmpresa
                        and OOR.REVENDA   = :pRevenda
                        and OOR.CONTATO   = :pContato
                        and OOR.NRO_ORCAMENTO = :pOrcamento";

            double valorAprovado = this.DbContext.ObterScalar<double>(sql, new { pEmpresa = empresa, pRevenda = revenda, pContato = contato, pOrcamento = nroOrcamento }, transaction);

            // The query filters only by contact and not by budget, so any service order on the
            // contact switches the sum to the service-order table.
            sql = $@"Select NRO_OS
                       from OFI_ORDEM_SERVICO
                      where EMPRESA = :pEmpresa
                        and REVENDA = :pRevenda
                        and CONTATO = :pContato";

            int existeOs = this.DbContext.ObterScalar<int>(sql, new { pEmpresa = empresa, pRevenda = revenda, pContato = contato }, transaction);
            string tabelaServico, selectServico;
            // Service-order rows price with VAL_SERVICO and requested-service rows with
            // VAL_UNITARIO, so the table and its SUM expression must be swapped together.
            if (existeOs > 0)
            {
                tabelaServico = $" OFI_SERVICO_OS ";
                selectServico = $" coalesce(sum((OSS.VAL_SERVICO * OSS.QUANTIDADE) - coalesce(OSS.VAL_DESCONTO,0)),0) VALOR";
            }
            else
            {
                tabelaServico = $" OFI_SERVICO_SOLICITADO ";
                selectServico = $" Coalesce(sum((OSS.VAL_UNITARIO * OSS.QUANTIDADE) - coalesce(OSS.VAL_DESCONTO,0)),0) VALOR ";
            }

            // Left joins with coalesce make a budget with no solicitations or no services sum to 0
            // instead of giving no value.
            sql = $@"Select {selectServico}
                       from OFI_ORCAMENTO OO      
                            left outer join OFI_SOLICITACAO OS  
                         on (OO.EMPRESA = OS.EMPRESA
                        and  OO.REVENDA = OS.REVENDA
                        and  OO.CONTATO = OS.CONTATO
                        and  OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
                            left outer join {tabelaServico} OSS 
                         on (OSS.EMPRESA = OS.EMPRESA
                        and  OSS.REVENDA = OS.REVENDA
                        and  OSS.CONTATO = OS.CONTATO
                        and  OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                      where OO.EMPRESA = :pEmpresa
                        and OO.REVENDA = :pRevenda
                        and OO.CONTATO = :pContato
                        and OO.NRO_ORCAMENTO = :pOrcamento";

            double valorServico = this.DbContext.ObterScalar<double>(sql, new { pEmpresa = empresa, pRevenda = revenda, pContato = contato, pOrcamento = nroOrcamento }, transaction);

            // Example: approved 500, existing services 420 and a new service of 100 give 520 >
            // 500, so false; a new service of 80 gives exactly 500 and passes.
            if (valorServico + valorNovoServico > valorAprovado)
            {
                return false;
            }
            return true;
        }

        public long ObterNroOrcamento(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            // No budget number is used as a filter, so a contact with several budget rows returns
            // whichever row the database yields first.
            string sql = @"Select ORC.NRO_ORCAMENTO
                          from OFI_ORCAMENTO ORC
                         where ORC.EMPRESA = :empresa
                           and ORC.REVENDA = :revenda
                           and ORC.CONTATO = :contato";

            return this.DbContext.ObterScalar<long>(sql, new { empresa, revenda, contato }, dbTransaction);
        }

        public void VerificarSeOrcamentoPossuiItens(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction dbTransaction = null)
        {
            // A row exists only when the budget is in situation 1 and at least one of its
            // solicitations has a row in OFI_PECA_SOLICITADA.
            string sql = @"Select ORC.NRO_ORCAMENTO
                          from OFI_ORCAMENTO ORC
                               inner join (select EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO, NRO_SOLICITACAO from OFI_SOLICITACAO) OFS 
                            on (ORC.EMPRESA = OFS.EMPRESA 
                           and  ORC.REVENDA = OFS.REVENDA 
                           and  ORC.CONTATO = OFS.CONTATO 
                           and  ORC.NRO_ORCAMENTO = OFS.NRO_ORCAMENTO)
                         where ORC.EMPRESA = :empresa
                           and ORC.REVENDA = :revenda
                           and ORC.CONTATO = :contato
                           and ORC.NRO_ORCAMENTO = :nroOrcamento
                           and ORC.SITUACAO = 1
                           and exists (select OPS.EMPRESA from OFI_PECA_SOLICITADA OPS 
                                        where OPS.EMPRESA = OFS.EMPRESA
                                          and OPS.REVENDA = OFS.REVENDA
                                          and OPS.CONTATO = OFS.CONTATO 
                                          and OPS.NRO_SOLICITACAO = OFS.NRO_SOLICITACAO)";

            // Any returned budget number above 0 triggers the downgrade; no matching row skips the
            // update entirely.
            if (this.DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato, nroOrcamento }, dbTransaction) > 0)
            {
                // The SITUACAO = 1 condition is repeated here so that a budget whose situation
                // changed in between is not reset to 0.
                sql = @"Update OFI_ORCAMENTO set SITUACAO = 0
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_ORCAMENTO = :nroOrcamento
                           and SITUACAO = 1";

                this.DbContext.Execute(sql, new { empresa, revenda, contato, nroOrcamento }, dbTransaction);
            }
        }

        public void CancelaOrcamento(int pEmpresa, int pRevenda, long pContato, long pNroOrcamento, int pUsuario, IDbTransaction transaction = null)
        {
            // The budget is cancelled only if it is referenced by at least one approval, process
            // or mechanic row; a budget with no such links is left as it is.
            if (this.ExisteRegistro("OFI_ORCAMENTO OO",
                $@"OO.EMPRESA = :Empresa
              and OO.REVENDA = :Revenda
              and OO.CONTATO = :Contato
              and OO.NRO_ORCAMENTO = :NroOrcamento
          and exists ({CNPUtils.MontaSQLTop(@"1 From GER_APROVACAO A
                                            Where OO.EMPRESA = A.EMPRESA
                                              and OO.REVENDA = A.REVENDA
                                              and OO.CONTATO = A.CONTATO
                                              and OO.NRO_ORCAMENTO = A.NRO_ORCAMENTO", this.DbContext.IsOracle())}
                        union all
                        {CNPUtils.MontaSQLTop(@"1 From RENNOTIA_PROCESSO_XENTRY A
                                            Where OO.EMPRESA = A.EMPRESA
                                              and OO.REVENDA = A.REVENDA
                                              and OO.CONTATO = A.CONTATO
                                              and OO.NRO_ORCAMENTO = A.NRO_ORCAMENTO", this.DbContext.IsOracle())}
                        union all
                        {CNPUtils.MontaSQLTop(@"1 From OFI_ORCAMENTO_MECANICO A
                                            Where OO.EMPRESA = A.EMPRESA
                                              and OO.REVENDA = A.REVENDA
                                              and OO.CONTATO = A.CONTATO
                                              and OO.NRO_ORCAMENTO = A.NRO_ORCAMENTO", this.DbContext.IsOracle())}
                        union all
                        {CNPUtils.MontaSQLTop(@"1 From OFI_ORCAMENTO_MECANICO A
                                            Where OO.EMPRESA = A.EMPRESA
                                              and OO.REVENDA = A.REVENDA
                                              and OO.CONTATO = A.CONTATO
                                              and OO.NRO_ORCAMENTO = A.NRO_ORCAMENTO", this.DbContext.IsOracle())})",
                new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroOrcamento = pNroOrcamento }, transaction))
            {


                string sqlCancelaOrcamento = @"Update OFI_ORCAMENTO Set
								SITUACAO = :Situacao, OBSERVACAO = :Observacao
								Where EMPRESA = :Empresa
									and REVENDA = :Revenda
									and CONTATO = :Contato
									and NRO_ORCAMENTO = :NroOrcamento";

                // The user's name is looked up before the update so it can go into the observation
                // text.
                string nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(pUsuario);
                // Situation 8 is the value that AlteraSituacaoParaUm and
                // AlteraSituacaoOrcamentoNaoCancelada exclude, and OBSERVACAO is overwritten
                // rather than appended to.
                this.DbContext.Execute(sqlCancelaOrcamento, new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato,
                    NroOrcamento = pNroOrcamento,
                    Situacao = 8,
                    Observacao = $@"Este orçamento foi cancelado através da exclusão da solicitação no atendimento de oficina.
									Usuário do cancelamento: {nomeUsuario}
									Data do cancelamento: {DateTime.Now:dd/MM/yyyy}"
                }, transaction);
            }
        }

        /// <summary>
        /// The contacts arrive as one comma-separated string; every budget row of those contacts
        /// except those in situation 8 is set to 1.
        /// </summary>
        public void AlteraSituacaoParaUm(int empresa, int revenda, string contatosSelec, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ORCAMENTO SET SITUACAO = 1
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO in :contatosSelec
                                            and SITUACAO <> 8";
            // Example: "10, 20,30" becomes [10, 20, 30]; an empty entry, as from a trailing comma,
            // makes long.Parse throw a FormatException before any update runs.
            this.DbContext.Execute(sql, new { empresa, revenda, contatosSelec = contatosSelec.Split(',').Select(c => long.Parse(c.Trim())).ToArray() }, transaction);
        }

        /// <summary>
        /// The filter has no budget number and no situation guard, so every budget row of the
        /// contact is changed, including those in situation 8.
        /// </summary>
        public void AlterarSituacaoOrcamento(int empresa, int revenda, long contato, int situacao, DbTransaction dbTransaction)
        {
            string sql = @"Update OFI_ORCAMENTO set SITUACAO = :situacao 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";

            this.DbContext.Execute(sql, new { empresa, revenda, contato, situacao }, dbTransaction);
        }

        /// <summary>
        /// Unlike most methods here, the lookup is keyed by budget number without the contact, and
        /// the number is an int.
        /// </summary>
        public string RetornaSituacaoXentry(int empresa, int revenda, int nroOrcamento, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>
                (@"SELECT SITUACAO_XENTRY from OFI_ORCAMENTO
                                               WHERE EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and NRO_ORCAMENTO = :nroOrcamento ",
                new { empresa, revenda, nroOrcamento }, transaction);
        }

        /// <summary>
        /// Writes the column that RetornaSituacaoXentry reads, using the same empresa, revenda and
        /// budget-number key.
        /// </summary>
        public void AlteraSituacaoXentry(int empresa, int revenda, int nroOrcamento, string situacao, IDbTransaction transaction = null)
        {
            DbContext.Execute
                (@"UPDATE OFI_ORCAMENTO set SITUACAO_XENTRY = :situacao
						          where EMPRESA = :empresa
									and REVENDA = :revenda
									and NRO_ORCAMENTO = :nroOrcamento ",
                new { situacao, empresa, revenda, nroOrcamento }, transaction);
        }

        /// <summary>
        /// The nullable long lets the caller tell a budget number that matches no row apart from a
        /// real contact.
        /// </summary>
        public long? RetornaContatoOrcamento(int empresa, int revenda, int nroOrcamento, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<long?>(@"SELECT CONTATO from OFI_ORCAMENTO 
																 where EMPRESA = :empresa
																   and REVENDA = :revenda
																and NRO_ORCAMENTO = :nroOrcamento ",
                new { empresa, revenda, nroOrcamento }, transaction);
        }

        /// <summary>
        /// Every budget row of the contact is deleted, whatever its number or situation.
        /// </summary>
        public void ExcluirOrcamentoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            string sql = @"Delete from OFI_ORCAMENTO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

            this.DbContext.Execute(sql, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Works like obterLiberacaoOrcamentoServico but starts from a solicitation, uses decimal,
        /// can leave out the item being edited, and runs outside any transaction.
        /// </summary>
        public bool ValServicoDentroAprov(int empresa, int revenda, long contato, long solicitacao, long lancamento, long nroOs, decimal novoVal)
        {
            try
            {
                decimal? maoObraAprovado = null, valorServico;
                string tabelaServico = " OFI_SERVICO_SOLICITADO ",
                selectServico = " Coalesce(sum((OSS.VAL_UNITARIO * OSS.QUANTIDADE)- coalesce(OSS.VAL_DESCONTO,0)),0) VALOR ";

                // A positive nroOs switches the sum to the service-order table and its VAL_SERVICO
                // price; otherwise the requested-service table is used.
                if (nroOs > 0)
                {
                    tabelaServico = $" OFI_SERVICO_OS ";
                    selectServico = $" coalesce(sum((OSS.VAL_SERVICO * OSS.QUANTIDADE)- coalesce(OSS.VAL_DESCONTO,0)),0) VALOR ";
                }

                // The approved labour amount is reached from the solicitation through its budget
                // and the budget's approval record.
                string sqlVerifica = $@" Select GA.VAL_APROVADO_MO                  
                          from GER_APROVACAO GA,                   
                               OFI_ORCAMENTO OO,                   
                               OFI_SOLICITACAO OS                  
                         where GA.EMPRESA = OO.EMPRESA             
                           and GA.REVENDA = OO.REVENDA             
                           and GA.CONTATO = OO.CONTATO             
                           and GA.APROVACAO = OO.APROVACAO         
                           and OO.EMPRESA = OS.EMPRESA             
                           and OO.REVENDA = OS.REVENDA             
                           and OO.CONTATO = OS.CONTATO             
                           and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO 
                           and OS.EMPRESA = :empresa
                           and OS.REVENDA = :revenda
                           and OS.CONTATO = :contato
                           and OS.NRO_SOLICITACAO = :solicitacao ";

                maoObraAprovado = DbContext.ExecuteScalar<decimal?>(sqlVerifica, new { empresa, revenda, contato, solicitacao });

                // No approved amount means there is nothing to compare against, so the value is
                // refused.
                if (!maoObraAprovado.HasValue)
                    return false;

                // The WHERE clause filters on OSS columns, so the outer joins behave as inner
                // joins and only service rows of this solicitation are summed.
                sqlVerifica = $@"Select 
							{selectServico}
                       from OFI_ORCAMENTO OO      
                       left outer join OFI_SOLICITACAO OS  on (OO.EMPRESA = OS.EMPRESA 
                                                          and  OO.REVENDA = OS.REVENDA 
                                                          and  OO.CONTATO = OS.CONTATO 
                                                          and  OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO) 
                      left outer join {tabelaServico} OSS on (OSS.EMPRESA = OS.EMPRESA 
                                                            and  OSS.REVENDA = OS.REVENDA 
                                                            and  OSS.CONTATO = OS.CONTATO 
                                                            and  OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
						where OSS.EMPRESA = :empresa
                           and OSS.REVENDA = :revenda
                           and OSS.CONTATO = :contato
                           and OSS.NRO_SOLICITACAO = :solicitacao ";

                // When an existing item is being edited, its own launch is left out so its old
                // value is not counted together with novoVal.
                if (lancamento > 0)
                {
                    sqlVerifica += "  and OSS.NRO_LANCAMENTO <> :lancamento ";
                }

                valorServico = DbContext.ExecuteScalar<decimal?>(sqlVerifica, new { empresa, revenda, contato, solicitacao, lancamento });

                if (valorServico.HasValue)
                {
                    // CompareValue is given a tolerance of 0.001 and a positive result means over
                    // the limit. Example: approved 300.00, others 250.00, novoVal 50.00 is not
                    // over and passes; novoVal 50.01 is refused.
                    if (CNPUtils.CompareValue((valorServico ?? 0) + novoVal, maoObraAprovado ?? 0, 0.001) > 0)
                        return false;
                    else
                        return true;
                }
                else
                    return false;
            }
            catch { }
            // Any exception in the queries above ends here and the value is refused.
            return false;
        }

        /// <summary>
        /// Same update as AlterarSituacaoOrcamento, except that rows in situation 8 are kept as
        /// they are.
        /// </summary>
        public void AlteraSituacaoOrcamentoNaoCancelada(int empresa, int revenda, long contato, int situacao, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE OFI_ORCAMENTO
									SET SITUACAO = :situacao
							WHERE EMPRESA = :empresa AND
									  REVENDA = :revenda AND
									  CONTATO = :contato AND 
                                      SITUACAO <> 8 ";
            this.DbContext.Execute(sql, new { empresa, revenda, contato, situacao }, transaction);
        }

        /// <summary>
        /// Returns the APROVADO flag as a single nullable char, the same column that
        /// obterLiberacaoOrcamentoServico compares with "S".
        /// </summary>
        public char? RetornaAprovadoOrcamento(int empresa, int revenda, long contato, long? nroOrcamento, IDbTransaction transaction = null)
        {
            string sql = @"SELECT APROVADO
										from OFI_ORCAMENTO 
											WHERE EMPRESA = :empresa AND
												  REVENDA = :revenda AND
												  CONTATO = :contato AND 
												  NRO_ORCAMENTO = :nroOrcamento ";

            return DbContext.ObterScalar<char?>(sql, new { empresa, revenda, contato, nroOrcamento }, transaction);
        }
        #endregion

        #region Gerencia Aprovações

        public List<PecasPendentesOrcamentoRetornoModel> ProcurarPecasPendentesOrcamento(ProcurarPecasPendentesOrcamentoRequest request)
        {
            // The pending-parts query is delegated to a new OfiPecaPendenteModulo instance on each
            // call.
            List<PecasPendentesOrcamentoRetornoModel> pecasPendentes = new OfiPecaPendenteModulo().RetornaPecasPendentesParaOrcamento(request);

            // An empty result is reported to the caller as an exception with code 412 instead of
            // an empty list.
            if (pecasPendentes.Count == 0)
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);

            return pecasPendentes;
        }

        public List<PecasPendentesOrcamentoRetornoModel> AlteraObservacaoPecaPendente(PecaPendenteNovaObservacaoRequest request)
        {
            // Only the identifying fields from DadosPrincipais and the new text are copied into
            // the change request.
            AlterarObservacaoRequest request1 = new()
            {
                Empresa = request.DadosPrincipais.Empresa,
                Revenda = request.DadosPrincipais.Revenda,
                Contato = request.DadosPrincipais.Contato,
                Contador = request.DadosPrincipais.Contador,
                ItemEstoque = request.DadosPrincipais.ItemEstoque,
                Descricao = request.NovaObservacao
            };

            new OfiPecaPendenteModulo().AlteraObservacaoPecaPendente(request1);

            // After the change the list is read again with the caller's original search, so the
            // same 412 exception is thrown if that search now finds nothing.
            return ProcurarPecasPendentesOrcamento(request.DadosPesquisa);
        }

        /// <summary>
        /// When novaGarantiaRenault is not 'S', the model is returned with its default values and
        /// no lookup is done.
        /// </summary>
        private RetornaTipoPedidoRenaultEstoqueModel RetornaTipoPedidoRenaultEstoque(int empresa, int revenda, long contato, int itemEstoque, char novaGarantiaRenault)
        {
            RetornaTipoPedidoRenaultEstoqueModel response = new();

            if (novaGarantiaRenault == 'S')
            {
                RetornaDadosRenaultOfiPecaSolicitada pecaSolicitada = pecaSolicitadaModulo.DadosRenaOfiPecaSolicitada(empresa, revenda, contato, itemEstoque);

                // A missing requested-part row gives order type 0 and a null stock flag, so
                // callers treat it like the no-special-order case.
                if (pecaSolicitada is not null)
                {
                    response.TipoPedidoRenault = pecaSolicitada.TipoPedidoRenault;
                    response.SemEstoque = pecaSolicitada.SemEstoque;
                }
                else
                {
                    response.TipoPedidoRenault = 0;
                    response.SemEstoque = null;
                }
            }

            return response;
        }

        /// <summary>
        /// The item is moved only when the order type is 0; a null or other type skips the move and
        /// reports success.
        /// </summary>
        private bool RetornaQuantidadePecaPendente(PecasPendentesOrcamentoRetornoModel request, bool comprometeItem, IPecPecaBalcaoModulo moduloPecaBalcao, ICacContatoModulo moduloCacContato, int? tipoPedidoRenault, IDbTransaction transaction = null)
        {
            decimal qtdePendente = 0;

            if (tipoPedidoRenault == 0)
            {
                // A partial receipt, above zero but below the requested amount, becomes the moved
                // quantity. Example: quantity 10 and received 4 move 4; received 0 or 10 move 10.
                if (request.QtdRecebida is not null && request.QtdRecebida > 0 && request.QtdRecebida < (decimal)request.Quantidade)
                {
                    qtdePendente = (decimal)request.QtdRecebida;
                }
                else
                {
                    qtdePendente = (decimal)request.Quantidade;
                }

                // The committed quantity is copied as it stands, while Quantidade carries the
                // value chosen above, and comprometeItem is passed through from the caller.
                MovimentaItemComprometido itemComprometido = new()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    ComprometeItem = comprometeItem,
                    QtdComprometida = (decimal)request.QtdComprometida,
                    Quantidade = qtdePendente,
                    ItemEstoque = request.ItemEstoque
                };

                return MovimentaItemComprometido(itemComprometido, moduloPecaBalcao, moduloCacContato, transaction);
            }

            return true;
        }

        private void AtualizaPedidoCum(CumPartnetModel request, bool usaSelecionado, double? qtdTotal, double? quantidade, IDbTransaction transaction = null)
        {
            CumCumpasModel cumpas = new();

            // Nothing is written unless the record has a back-order quantity above zero.
            if (request.QuantidadeBo is not null && request.QuantidadeBo > 0)
            {
                // With a total given, the selection grows by the new quantity and the back order
                // is kept. Example: selected 2, quantity 3, delivered 1 gives selection 4, back
                // order 5, state 'B'.
                if (qtdTotal is not null && qtdTotal > 0)
                {
                    cumpas.QtdSelecao = request.QtdSelecao.GetValueOrDefault(0) + (double)quantidade.GetValueOrDefault(0) - (double)request.QtdAtendida.GetValueOrDefault(0);
                    cumpas.QuantidadeBo = request.QuantidadeBo.GetValueOrDefault(0);
                }
                else
                {
                    // With no total, the whole back order moves into the selection. Example:
                    // selected 2, back order 5, delivered 1 gives selection 6 and back order 0,
                    // state 'S'.
                    cumpas.QtdSelecao = request.QtdSelecao.GetValueOrDefault(0) + (double)request.QuantidadeBo.GetValueOrDefault(0) - (double)request.QtdAtendida.GetValueOrDefault(0);
                    cumpas.QuantidadeBo = 0;
                }

                // When the record already has a packing list, the outgoing invoice and
                // packing-list fields are set to null in the model that is saved.
                if (request.Romaneio is not null)
                {
                    cumpas.NumeroNotaSaida = null;
                    cumpas.SerieNotaSaida = null;
                    cumpas.TipoTransacaoSaida = null;
                    cumpas.ContadorSaida = null;
                    cumpas.OrdemNotaSaida = null;
                    cumpas.RomaneioAutoGerado = null;
                    cumpas.ContatoRomaneio = null;
                    cumpas.Romaneio = null;
                }

                // A negative back order is taken off the selection and then set to zero, so the
                // saved back order is never below zero.
                if (cumpas.QuantidadeBo < 0)
                {
                    cumpas.QtdSelecao = cumpas.QtdSelecao + cumpas.QuantidadeBo;
                    cumpas.QuantidadeBo = 0;
                }

                // The item state follows the final back order: 'B' while some remains, 'S' once it
                // is zero.
                if (cumpas.QuantidadeBo > 0)
                {
                    cumpas.SituacaoItem = 'B';
                }
                else
                {
                    cumpas.SituacaoItem = 'S';
                }

                cumpas.Empresa = request.Empresa;
                cumpas.Revenda = request.Revenda;
                cumpas.Pedido = request.Pedido;
                cumpas.ItemEstoqueCummins = request.ItemEstoqueCummins;
                cumpas.Sequencia = request.Sequencia;

                // The same model goes to one of two tables: with usaSelecionado it is marked 'S'
                // and saved through cumCumpasModulo, otherwise it is saved through
                // cumPartnetModulo.
                if (usaSelecionado)
                {
                    cumpas.Selecionado = 'S';
                    this.cumCumpasModulo.AtualizaCumCumpas(cumpas, transaction);
                }
                else
                {
                    this.cumPartnetModulo.AtualizaCumPartnet(cumpas, transaction);
                }
            }
        }
        #endregion
    }
}

/*
 * Validates part allocation and return requests for a service order and reads and writes
 * requested-part rows in OFI_PECA_SOLICITADA. The selection entry point checks one permission code
 * matched to the part's service-type letter, then checks whether the order was already sent to the
 * front cashier, and throws at the first failure. Two private validators check the same request
 * type part by part: one gathers every failing part into a single error, and one stops at the
 * first item with no printer. The data methods run named-parameter SQL through DbContext, and most
 * accept an optional transaction so callers can group them with other writes.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// Loads each part's service-order entry by its launch number and skips the part only when
        /// the entry has TipoLancamento 1, its Situacao matches the operation and its returned
        /// quantity is null or below Quantidade. Every other part adds a message. Example:
        /// Quantidade 5 with QtdDevolvida 2 is skipped, and QtdDevolvida 5 is reported.
        /// </summary>
        private void VerificaPecasRequisitadasAlocadas(AlocarDevolverPecasPorOsRequest request)
        {
            OfiPecaOSModel osPeca = null;
            // Makes sure the header message is added only once, just before the first reported
            // part.
            bool mudouLinha = false;
            ExceptionList excList = new ExceptionList();
            foreach (OfiPecaDisponivelPorOs peca in request.Pecas)
            {
                osPeca = ofiPecaOSModulo.ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOs, peca.NroLancamento);
                // Entries of any other launch type go straight to the messages, whatever their
                // situation or quantities.
                if (osPeca.TipoLancamento == 1)
                {
                    // The expected situation depends on the operation: "A" for Alocar, and "R" for
                    // any other operation value.
                    if (request.Operacao == EnumOperacao.Alocar ? osPeca.Situacao == "A" : osPeca.Situacao == "R")
                    {
                        if (osPeca.QtdDevolvida == null)
                            continue;
                        // QtdDevolvida is nullable, so it is cast to decimal only after the null
                        // check above.
                        if (osPeca.Quantidade > (decimal)osPeca.QtdDevolvida)
                            continue;
                    }
                }

                if (!mudouLinha)
                {
                    excList.AddMessage("As peças abaixo já foram requisitadas:");
                    mudouLinha = true;
                }

                excList.AddMessage($"Peça já requisitada:  {peca.ItemEstoquePub} - {peca.DesItemEstoque}");
            }
            // The list is handed over once, after the loop, so every reported part reaches the
            // caller in one error with HTTP 412 Precondition Failed.
            excList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// For each part, looks up the user's default printer under the key "IMPRESSORA" and asks
        /// configuraRomaneioModulo to resolve a printer for that stock item. A result of -1 throws
        /// at once, naming the public item code, so parts after the first failure are not checked.
        /// </summary>
        private void VerificaImpressoraCadastrada(AlocarDevolverPecasPorOsRequest request)
        {
            // A fresh module instance is created here rather than taken from a field.
            var gerUsuarioModulo = new GerUsuarioRevendaModulo();
            foreach (OfiPecaDisponivelPorOs peca in request.Pecas)
            {
                // busca impressora padrão do usuario
                int? impressoraPadrao = gerUsuarioModulo.AchaImpressoraPadraoUsuario(request.Empresa, request.Revenda, request.Usuario, "IMPRESSORA");

                // Consiste se encontrou impressora na busca e impressora padrao
                if (configuraRomaneioModulo.CalculaImpressora(request.Empresa, request.Revenda, impressoraPadrao, peca.ItemEstoque) == -1)
                {
                    throw new BeltaroException(string.Format("Impressora não encontrada para o item: [{0}].", peca.ItemEstoquePub));
                }
            }
        }

        /// <summary>
        /// Only validates and returns nothing: success means no exception was thrown. The four
        /// permission checks run in a fixed order, but each one fires only for its own service-type
        /// letter, so at most one permission is queried for a given part. The front-cashier check
        /// runs last, so a permission error is reported ahead of it.
        /// </summary>
        public void AlocarDevolverPecasPorOsSelecionar(AlocarDevolverPecasPorOsSelecionarRemoverRequest request)
        {
            // Function codes are picked by operation. Alocar uses 400, 431, 434 and 437, and any
            // other operation uses 443, 444, 445 and 446. Example: Alocar on an 'E' part checks
            // 431. The error message shows the code together with the description returned by
            // BuscaDescricaoFuncao.
            int permissaoOSInterna = request.Operacao == EnumOperacao.Alocar ? 400 : 443;
            int permissaoOSExterna = request.Operacao == EnumOperacao.Alocar ? 431 : 444;
            int permissaoOSGarantia = request.Operacao == EnumOperacao.Alocar ? 434 : 445;
            int permissaoOSRevisao = request.Operacao == EnumOperacao.Alocar ? 437 : 446;

            if (TipoServicoOsInterna(request, permissaoOSInterna))
            {
                throw new BeltaroException(string.Format("O usuário não possui permissão na função [{0}]. ",
                    $"{permissaoOSInterna} - {funcoesGerais.BuscaDescricaoFuncao(permissaoOSInterna)}"));
            }

            if (TipoServicoOsExterna(request, permissaoOSExterna))
            {
                throw new BeltaroException(string.Format("O usuário não possui permissão na função [{0}]. ",
                    $"{permissaoOSExterna} - {funcoesGerais.BuscaDescricaoFuncao(permissaoOSExterna)}"));
            }

            if (TipoServicoOsGarantia(request, permissaoOSGarantia))
            {
                throw new BeltaroException(string.Format("O usuário não possui permissão na função [{0}]. ",
                    $"{permissaoOSGarantia} - {funcoesGerais.BuscaDescricaoFuncao(permissaoOSGarantia)}"));
            }

            if (TipoServicoOsRevisao(request, permissaoOSRevisao))
            {
                throw new BeltaroException(string.Format("O usuário não possui permissão na função [{0}]. ",
                    $"{permissaoOSRevisao} - {funcoesGerais.BuscaDescricaoFuncao(permissaoOSRevisao)}"));
            }

            if (OSEnviadaFrenteCaixa(request))
            {
                throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa");
            }
        }

        /// <summary>
        /// Returns true when the request must be blocked. Because of short-circuit evaluation,
        /// PermissaoFuncao is only called when the letter is 'R'.
        /// </summary>
        private bool TipoServicoOsRevisao(AlocarDevolverPecasPorOsSelecionarRemoverRequest request, int permissaoOSRevisao)
        {
            return request.Peca.TipoServicoOs == 'R' && !funcoesGerais.PermissaoFuncao(request.Usuario, permissaoOSRevisao);
        }

        /// <summary>
        /// The brand data is read on every call, even for letters that need no permission check.
        /// </summary>
        private bool TipoServicoOsGarantia(AlocarDevolverPecasPorOsSelecionarRemoverRequest request, int permissaoOSGarantia)
        {
            GerRevendaDadosMarcaModel revenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);

            // && binds tighter than ||, so the condition reads 'G' OR (brand "SCA" AND 'C'). For
            // other brands, 'C' passes without any permission check.
            if (request.Peca.TipoServicoOs == 'G' || revenda.Marca == "SCA" && request.Peca.TipoServicoOs == 'C')
            {
                return !funcoesGerais.PermissaoFuncao(request.Usuario, permissaoOSGarantia);
            }

            return false;
        }

        /// <summary>
        /// Same pattern for letter 'E': returns true only when the user lacks the given function.
        /// </summary>
        private bool TipoServicoOsExterna(AlocarDevolverPecasPorOsSelecionarRemoverRequest request, int permissaoOSExterna)
        {
            return request.Peca.TipoServicoOs == 'E' && !funcoesGerais.PermissaoFuncao(request.Usuario, permissaoOSExterna);
        }

        /// <summary>
        /// Same pattern for letter 'I': returns true only when the user lacks the given function.
        /// </summary>
        private bool TipoServicoOsInterna(AlocarDevolverPecasPorOsSelecionarRemoverRequest request, int permissaoOSInterna)
        {
            return request.Peca.TipoServicoOs == 'I' && !funcoesGerais.PermissaoFuncao(request.Usuario, permissaoOSInterna);
        }

        public void AlocarDevolverPecasPorOsRemover(AlocarDevolverPecasPorOsSelecionarRemoverRequest request)
        {
            throw new BeltaroException("Endpoint ainda não implementado!");
        }

        /// <summary>
        /// Compares the client counter that belongs to the part's service-type letter against 1.
        /// Example: letter 'I' with ServicoInterno 2 returns true, and ServicoInterno 1 returns
        /// false. Letter 'C' counts only for brand "SCA", using ServicoPmsScania. Letters without a
        /// matching clause return false.
        /// </summary>
        private bool OSEnviadaFrenteCaixa(AlocarDevolverPecasPorOsSelecionarRemoverRequest request)
        {
            GerRevendaDadosMarcaModel revenda = gerRevendaModulo.ObterDadosMarca(request.Empresa, request.Revenda);

            return request.Peca.TipoServicoOs == 'E' && request.DadosCliente.ServicoExterno > 1 ||
                request.Peca.TipoServicoOs == 'I' && request.DadosCliente.ServicoInterno > 1 ||
                request.Peca.TipoServicoOs == 'G' && request.DadosCliente.ServicoGarantia > 1 ||
                revenda.Marca == "SCA" && request.Peca.TipoServicoOs == 'C' && request.DadosCliente.ServicoPmsScania > 1;
        }

        /// <summary>
        /// Deletes the contact's requested parts with SITUACAO 1, but only those whose parent
        /// request in OFI_SOLICITACAO has SITUACAO 6 or 8. The correlated EXISTS ties each row to
        /// its request through all four key columns. The :name placeholders are bound from the
        /// anonymous object's property names.
        /// </summary>
        public void DeletaPecaSolicitadaFechamentoOs(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sql = @"Delete from OFI_PECA_SOLICITADA
                          where EMPRESA  = :empresa
                            and REVENDA  = :revenda
                            and CONTATO  = :contato
                            and SITUACAO = 1
                            and exists (Select NRO_SOLICITACAO from OFI_SOLICITACAO
                                         where EMPRESA = OFI_PECA_SOLICITADA.EMPRESA
                                           and REVENDA = OFI_PECA_SOLICITADA.REVENDA
                                           and CONTATO = OFI_PECA_SOLICITADA.CONTATO
                                           and NRO_SOLICITACAO = OFI_PECA_SOLICITADA.NRO_SOLICITACAO
                                           and SITUACAO in(6,8))";

            DbContext.Execute(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Returns a single ITEM_ESTOQUE from the contact's rows with SITUACAO 4. If several rows
        /// match, only one value comes back, and with no ORDER BY which one is not fixed by the
        /// query.
        /// </summary>
        public int? RetornaPecaSaldoInsuficiente(int empresa, int revenda, long contato)
        {
            string sql = @"Select ITEM_ESTOQUE from OFI_PECA_SOLICITADA
                          where EMPRESA  = :empresa
                            and REVENDA  = :revenda
                            and CONTATO  = :contato
                            and SITUACAO = 4 ";

            return DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Builds one integer list that mixes stock item codes and service codes. Parts are taken
        /// when SITUACAO is not 9, 4 or 1. Services are taken when their own SITUACAO is not 1 and
        /// their parent request is not 9 or 8. UNION removes duplicates, so an item code equal to a
        /// service code appears only once.
        /// </summary>
        public List<int> ObterListaPecaServicoOs(int empresa, int revenda, long contato)
        {
            string sql = @" Select ITEM_ESTOQUE from OFI_PECA_SOLICITADA
                   where EMPRESA = :empresa
                     and REVENDA = :revenda
                     and SITUACAO not in (9, 4, 1)
                     and CONTATO = :contato
                   union
                  Select SERVICO from OFI_SERVICO_SOLICITADO OSS, OFI_SOLICITACAO OFS
                   where OSS.EMPRESA = OFS.EMPRESA
                     and OSS.REVENDA = OFS.REVENDA
                     and OSS.CONTATO = OFS.CONTATO
                     and OSS.NRO_SOLICITACAO = OFS.NRO_SOLICITACAO
                     and OSS.EMPRESA = :empresa
                     and OSS.REVENDA = :revenda
                     and OFS.SITUACAO not in(9, 8)
                     and OSS.SITUACAO <> 1
                     and OSS.CONTATO = :contato ";

            return DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Reads every requested part of one request. The column aliases match PecaSelecionadaModel
        /// property names so the rows can be mapped. Passing the transaction lets the read see rows
        /// written earlier in that same transaction.
        /// </summary>
        public List<PecaSelecionadaModel> ObterPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction dbTransaction = null)
        {

            string sql = @"SELECT	OPS.EMPRESA Empresa,
																	OPS.REVENDA Revenda,
																	OPS.CONTATO Contato,
																	OPS.NRO_SOLICITACAO NroSolicitacao,
																	OPS.NRO_LANCAMENTO NroLancamento,
																	OPS.MOTIVO_CANCELAMENTO MotivoCancelamento,
																	OPS.REVENDA_ESTOQUE RevendaEstoque,
																	OPS.ROMANEIO Romaneio,
																	OPS.SITUACAO Situacao,
																	OPS.KIT Kit,
																	OPS.ITEM_ESTOQUE ItemEstoque,
																	OPS.QUANTIDADE Quantidade,
																	OPS.QTD_ALOCADA QtdAlocada,
																	OPS.VAL_UNITARIO ValUnitario,
																	OPS.VAL_DESCONTO ValDesconto,
																	OPS.PER_DESCONTO PerDesconto,
																	OPS.VAL_AJUSTADO ValAjustado,
																	OPS.TIPO_DESCONTO TipoDesconto,
																	OPS.DTA_SOLICITACAO DtaSolicitacao,
																	OPS.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
																	OPS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
																	OPS.TIPO_PEDIDO_RENAULT TipoPedidoRenault,
																	OPS.NRO_OS_RENAULT NroOsRenault,
																	OPS.SEM_ESTOQUE SemEstoque,
																	OPS.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
																	OPS.OIID_ILS OiidIls,
																	OPS.PECA_FABRICA PecaFabrica,
																	OPS.ATUALIZAR_PRECO AtualizarPreco,
																	OPS.ITEM_RECON ItemRecon,
																	OPS.APROVACAO Aprovacao,
																	OPS.INDTOT IndTot FROM OFI_PECA_SOLICITADA OPS
					   WHERE OPS.EMPRESA = :empresa
						 AND OPS.REVENDA = :revenda
						 AND OPS.CONTATO = :contato
						 AND OPS.NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.ObterLista<PecaSelecionadaModel>(sql, new { empresa, revenda, contato, nroSolicitacao }, dbTransaction);
        }
        
        /// <summary>
        /// Moves every requested-part row from the cancelled request's contact and number to the
        /// given contact and request number, keeping EMPRESA and REVENDA. Rows under any other key
        /// are left untouched.
        /// </summary>
        public void AtualizaOfiPecaSolicitacaSolCancelada(int empresa, int revenda, long contato, int nroSolicitacao, long contatoCancelado, int nroSolicitacaoCancelado, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_PECA_SOLICITADA set CONTATO = :contato,
																NRO_SOLICITACAO = :nroSolicitacao
															  where EMPRESA = :empresa
																and REVENDA = :revenda
															    and CONTATO = :contatoCancelado
																and NRO_SOLICITACAO = :nroSolicitacaoCancelado", new { empresa, revenda, contato, nroSolicitacao, contatoCancelado, nroSolicitacaoCancelado }, transaction);
        }

        /// <summary>
        /// Left joins keep parts that have no service-order entry; for those, Mecanico, Nome and
        /// QtdPecaOs come back null. Each scalar subquery pulls one catalog field for the item.
        /// ItemRecon falls back to the catalog value when the row's own value is null, and IndTot
        /// defaults to 1. DISTINCT collapses identical rows that the joins may repeat, and results
        /// are ordered by launch number.
        /// </summary>
        public List<ConPecaSolicitadaModel> ConPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            return DbContext.ObterLista<ConPecaSolicitadaModel>(@"    SELECT DISTINCT SOL.EMPRESA Empresa,
                                                                              SOL.REVENDA Revenda,
                                                                              SOL.CONTATO Contato,
                                                                              SOL.NRO_SOLICITACAO NroSolicitacao,
                                                                              SOL.NRO_LANCAMENTO NroLancamento,
                                                                              SOL.SITUACAO Situacao,
                                                                              SOL.KIT Kit,
                                                                              SOL.ITEM_ESTOQUE ItemEstoque,
                                                                              SOL.QUANTIDADE Quantidade,
                                                                              SOL.QTD_ALOCADA QtdAlocada,
                                                                              SOL.VAL_UNITARIO ValUnitario,
                                                                              SOL.VAL_DESCONTO ValDesconto,
                                                                              SOL.PER_DESCONTO PerDesconto,
                                                                              SOL.TIPO_DESCONTO TipoDesconto,
                                                                              SOL.DTA_SOLICITACAO DtaSolicitacao,
                                                                              coalesce(SOL.INDTOT, 1) IndTot,
                                                                              (select ITEM_ESTOQUE_PUB from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) ItemEstoquePub,
                                                                              (select POSICAO_FISCAL from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) PosicaoFiscal,
                                                                              (select PCT_PIS_IMPORTA from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) PctPisImporta,
                                                                              (select DES_ITEM_ESTOQUE from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) DesItemEstoque,
                                                                              (select PRECO_PUBLICO_ATUAL from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) PrecoPublicoAtual,
                                                                              (select IPI_VENDA from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) IpiVenda,
                                                                              (select ALIQUOTA_IPI from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) AliquotaIpi, 
                                                                              (select GRUPO_DESCONTO from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE) GrupoDesconto,
                                                                              MEC.MECANICO Mecanico, MEC.NOME Nome,
                                                                              COALESCE(SOL.ITEM_RECON,(select Item_Recon from PEC_ITEM_ESTOQUE where EMPRESA = SOL.EMPRESA and ITEM_ESTOQUE = SOL.ITEM_ESTOQUE)) ItemRecon,
                                                                              POS.QUANTIDADE QtdPecaOs
                                                                         from OFI_PECA_SOLICITADA SOL
                                                                         left outer join OFI_PECA_OS POS on POS.EMPRESA = SOL.EMPRESA and POS.REVENDA = SOL.REVENDA and POS.CONTATO = SOL.CONTATO and POS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO and POS.NRO_LANCAMENTO_SOL = SOL.NRO_LANCAMENTO
                                                                         left outer join OFI_MECANICO MEC on MEC.EMPRESA = POS.EMPRESA and MEC.REVENDA = POS.REVENDA and MEC.MECANICO = POS.MECANICO
                                                                        where SOL.EMPRESA = :empresa
                                                                          and SOL.REVENDA = :revenda
                                                                          and SOL.CONTATO = :contato
                                                                          and SOL.NRO_SOLICITACAO = :nroSolicitacao
                                                                        order by SOL.NRO_LANCAMENTO",
                                  new { empresa, revenda, contato, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Acts only for brand "RENA". It reads a kit discount percentage for the whole request,
        /// limited to kits with TIPO_CONTRATO '2000' on a request whose TIPO_SERVICO_OS is 'G', and
        /// then applies it only to the given launch number. Example: VAL_UNITARIO 100 with a 10
        /// percent discount gives VAL_DESCONTO 100 * (10 / 100) = 10 and PER_DESCONTO 10.
        /// </summary>
        public void AtualizaPecaSolicitadaAgendaScania(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // This local instance shadows the shared gerRevendaModulo, and the transaction is
            // passed so the brand is read inside it.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            if (gerRevendaModulo.ObterDadosMarca(empresa, revenda, transaction).Marca == "RENA")
            {
                string sql = @"  select PK.PER_DESCONTO   
                                 from OFI_PECA_SOLICITADA OPS                              
                                inner join PEC_KIT PK on (PK.EMPRESA = OPS.EMPRESA         
                                                      and PK.KIT = OPS.KIT                  
                                                      and PK.TIPO_REGISTRO is not null      
                                                      and PK.TIPO_CONTRATO = '2000')      
                                inner join PEC_PECAS_KIT PPK on (PPK.EMPRESA = PK.EMPRESA  
                                                             and PPK.KIT = PK.KIT)         
                                inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OPS.EMPRESA 
                                                              and OS.REVENDA = OPS.REVENDA 
                                                              and OS.CONTATO = OPS.CONTATO 
                                                              and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
                                                              and OS.TIPO_SERVICO_OS = 'G') 
                                where OPS.EMPRESA = :empresa
                                  and OPS.REVENDA = :revenda
                                  and OPS.CONTATO = :contato
                                  and OPS.NRO_SOLICITACAO = :nroSolicitacao ";
                // ExecuteScalar takes one value even when several kit rows match, and no match,
                // which comes back as null, becomes 0.
                var perDescItemKitRenault = DbContext.ExecuteScalar<double?>(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction) ?? 0;

                // A zero or missing percentage leaves the row's existing discount as it is.
                if (perDescItemKitRenault > 0)
                {
                    sql = @"update OFI_PECA_SOLICITADA 
                                    set VAL_DESCONTO = VAL_UNITARIO * (:perDescItemKitRenault /100),
                                   PER_DESCONTO = :perDescItemKitRenault
                                  where EMPRESA = :empresa
                                    and REVENDA =  :revenda
                                    and CONTATO = :contato
                                    and NRO_SOLICITACAO = :nroSolicitacao
                                    and NRO_LANCAMENTO = :nroLancamento ";

                    DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, perDescItemKitRenault }, transaction);
                }
            }
        }
    }
}

/*
 * Reads, creates and updates rows of OFI_PECA_SOLICITADA, each keyed by company, dealer, contact,
 * request number and entry number. CriaModelServicoSolicitado checks the request and the service
 * order, then builds a model with the next entry number; the caller then writes it with
 * CriaRegistroOfiPecaSolicitada. The read methods return raw dictionaries, a single model or
 * lists. Some lists are filtered by request, by parts linked to a service order in OFI_PECA_OS, or
 * joined to PEC_ITEM_ESTOQUE. Most methods take an optional transaction and pass it to DbContext,
 * so a caller can group several reads and writes in one transaction.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// The readonly helper modules are built once in the constructor, each receiving the same
        /// DbContext this module got from its base class.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly GerUsuarioModulo gerUsuarioModulo;
        private readonly OfiPecaOSModulo ofiPecaOSModulo;
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly MovimentaItemModulo movimentaItemModulo;
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo;
        private readonly MelveLin.Faturamento.Modulo.FatVendedorModulo fatVendedorModulo;
        private readonly GerAprovacaoModulo gerAprovacaoModulo;

        private IOrdemServicoModulo ordemServicoModulo;
        private IOfiSolicitacaoModulo ofiSolicitacaoModulo;
        private IPecItemRevendaModulo pecItemRevendaModulo;
        private IPecRomaneioModulo pecRomaneioModulo;
        private IConfiguraRomaneioModulo configuraRomaneioModulo;

        /// <summary>
        /// The parameterless constructor passes null to the base constructor; all helpers are still
        /// created, with whatever context the base class exposes for null.
        /// </summary>
        public OfiPecaSolicitadaModulo() : this(null) { }
        public OfiPecaSolicitadaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The base constructor has already run here, so DbContext is available to hand on to
            // every helper.
            funcoesGerais = new FuncoesGerais(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            gerUsuarioModulo = new GerUsuarioModulo(DbContext);
            ofiPecaOSModulo = new OfiPecaOSModulo(DbContext);
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);
            funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo(DbContext);
            fatVendedorModulo = new MelveLin.Faturamento.Modulo.FatVendedorModulo(DbContext);
            gerAprovacaoModulo = new GerAprovacaoModulo(DbContext);
        }

        #region Dictionaries

        /// <summary>
        /// Returns every column of one request's rows as dictionaries keyed by the raw column names
        /// (Select *), ordered by entry number so entries appear in launch order.
        /// </summary>
        public List<IDictionary<string, object>> DictionaryOfiPecaSolicitada(int Empresa, int Revenda, long Contato, int NroSolicitacao, IDbTransaction conexao = null)
        {

            string QUERY = "Select * from OFI_PECA_SOLICITADA where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao order by NRO_LANCAMENTO";

            return DbContext.ToListDictionary(QUERY, new { Empresa, Revenda, Contato, NroSolicitacao },conexao);
        }
        /// <summary>
        /// Same as the method above but across all requests of the contact, ordered first by
        /// request number and then by entry number.
        /// </summary>
        public List<IDictionary<string, object>> DictionaryOfiPecaSolicitadaPecaPorContato(int Empresa, int Revenda, long Contato, IDbTransaction conexao = null)
        {

            string QUERY = "Select * from OFI_PECA_SOLICITADA where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato order by NRO_SOLICITACAO, NRO_LANCAMENTO";

            return DbContext.ToListDictionary(QUERY, new { Empresa, Revenda, Contato }, conexao);
        }

        #endregion

        /// <summary>
        /// Validates the request and the service order before building an unsaved model for a new
        /// entry; it throws rather than returning null when a check fails. It creates its own
        /// module instances instead of using the constructor's fields.
        /// </summary>
        public OfiPecaSolicitadaModel CriaModelServicoSolicitado(SelecionaServicoRequest request)
        {
            OfiPecaSolicitadaModel modelServicoSolicitado = new OfiPecaSolicitadaModel();
            // The dealer's brand is read here because it decides, further below, whether the
            // brand-specific check on ServicoPmsScania applies.
            string marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;

            // A null contact or request number in the request is passed as 0. If no service type
            // is found, tiposervico is null and every check below is skipped.
            TipoServicoSolicitacaoModel tiposervico = new OfiSolicitacaoModulo().RetornaTipoServicoSolicitacao(request.Empresa, request.Revenda, request.Contato ?? 0, request.Solicitacao ?? 0);
            // A request in situation 8 is rejected with status 412 before any other check runs.
            if (tiposervico != null && tiposervico.Situacao == 8)
            {
                throw new BeltaroException("Solicitação cancelada por outro usuário.", null, 412);
            }
            // Null when no service type was found; every comparison against a number below is then
            // false, so no error is raised.
            char? solicitacaoTipoServico = tiposervico?.TipoServicoOs;
            // Loads the service order for the contact; a null result makes every os?. comparison
            // below false.
            OrdemServicoDataResult os = new OfiOrdemServicoModulo().ObterDadosOrdemServico(request.Empresa, request.Revenda, request.Contato ?? 0, -1);

            var temTipoServicoEnviado = false;
            // The service type is a char compared with numeric character codes. For example, type
            // 69 with ServicoExterno 2 raises the error, while ServicoExterno 1 or a null order
            // lets the request through.
            if (solicitacaoTipoServico == 69 && os?.ServicoExterno > 1)
            {
                temTipoServicoEnviado = true;
            }
            else if (solicitacaoTipoServico == 73 && os?.ServicoExterno > 1)
            {
                temTipoServicoEnviado = true;
            }
            else if (solicitacaoTipoServico == 82 && os?.ServicoExterno > 1)
            {
                temTipoServicoEnviado = true;
            }
            else if (solicitacaoTipoServico == 71 && os?.ServicoExterno > 1)
            {
                temTipoServicoEnviado = true;
            }
            else if (marca == "SCA" && solicitacaoTipoServico == 67 && os?.ServicoPmsScania > 1)
            {
                temTipoServicoEnviado = true;
            }

            // Any matched branch aborts with status 412, so no entry number is reserved for a
            // rejected request.
            if (temTipoServicoEnviado)
            {
                throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa", null, 412);
            }

            modelServicoSolicitado.Empresa = request.Empresa;
            modelServicoSolicitado.Revenda = request.Revenda;
            modelServicoSolicitado.Contato = request.Contato ?? 0;
            modelServicoSolicitado.NroSolicitacao = request.Solicitacao ?? 0;
            // The next entry number is scoped by a key made of contact and request joined by a
            // pipe: contact 500 and request 3 give "500|3".
            modelServicoSolicitado.NroLancamento = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_PECA_SOLICITADA", $"{request.Contato ?? 0}|{request.Solicitacao ?? 0}", 1, "");
            // Stock is taken from the same dealer as the request.
            modelServicoSolicitado.RevendaEstoque = request.Revenda;
            // A new entry starts in situation 1 with zero discount values and discount type "N";
            // quantity, item and price are not set here.
            modelServicoSolicitado.Situacao = 1;
            modelServicoSolicitado.ValDesconto = new decimal(0);
            modelServicoSolicitado.PerDesconto = new decimal(0);
            modelServicoSolicitado.ValAjustado = new decimal(0);
            modelServicoSolicitado.TipoDesconto = "N";

            return modelServicoSolicitado;
        }
        /// <summary>
        /// Inserts one row using the model's properties as the parameter values, so each :Name must
        /// match a property of OfiPecaSolicitadaModel. The result is reported as a message string
        /// rather than an exception. MECANICO, DESCRICAO and INDTOT are not among the inserted
        /// columns.
        /// </summary>
        public string CriaRegistroOfiPecaSolicitada(OfiPecaSolicitadaModel registro, System.Data.Common.DbTransaction transaction = null)
        {
            var INSERT = @"INSERT INTO OFI_PECA_SOLICITADA (EMPRESA,
                                                         REVENDA,
                                                         CONTATO,
                                                         NRO_SOLICITACAO,
                                                         NRO_LANCAMENTO,
                                                         MOTIVO_CANCELAMENTO,
                                                         REVENDA_ESTOQUE,
                                                         ROMANEIO,
                                                         SITUACAO,
                                                         KIT,
                                                         ITEM_ESTOQUE,
                                                         QUANTIDADE,
                                                         QTD_ALOCADA,
                                                         VAL_UNITARIO,
                                                         VAL_DESCONTO,
                                                         PER_DESCONTO,
                                                         VAL_AJUSTADO,
                                                         TIPO_DESCONTO,
                                                         DTA_SOLICITACAO,
                                                         ORDEM_COMPRA_CLIENTE,
                                                         ITEM_ESTOQUE_PUB_PAF,
                                                         TIPO_PEDIDO_RENAULT,
                                                         NRO_OS_RENAULT,
                                                         SEM_ESTOQUE,
                                                         COD_ITEM_PEDIDO_COMPRA,
                                                         OIID_ILS,
                                                         PECA_FABRICA,
                                                         ATUALIZAR_PRECO,
                                                         ITEM_RECON,
                                                         APROVACAO)
                                                VALUES (:Empresa,
                                                        :Revenda,
                                                        :Contato,
                                                        :NroSolicitacao,
                                                        :NroLancamento,
                                                        :MotivoCancelamento,
                                                        :RevendaEstoque,
                                                        :Romaneio,
                                                        :Situacao,
                                                        :Kit,
                                                        :ItemEstoque,
                                                        :Quantidade,
                                                        :QtdAlocada,
                                                        :ValUnitario,
                                                        :ValDesconto,
                                                        :PerDesconto,
                                                        :ValAjustado,
                                                        :TipoDesconto,
                                                        :DtaSolicitacao,
                                                        :OrdemCompraCliente,
                                                        :ItemEstoquePubPaf,
                                                        :TipoPedidoRenault,
                                                        :NroOSRenault,
                                                        :SemEstoque,
                                                        :CodItemPedidoCompra,
                                                        :OIID_ILS,
                                                        :PecaFabrica,
                                                        :AtualizarPreco,
                                                        :ItemRecon,
                                                        :Aprovacao)";
            int result = DbContext.Execute(INSERT, registro, transaction);

            // A count of zero or below returns the "nothing written" message; the caller must
            // check the string to detect it.
            if (result <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            else
            {
                return "Registro gravado com sucesso";
            }
        }
        /// <summary>
        /// Looks up one row by the full five-part key. APROVACAO carries no alias, so it maps by
        /// its column name, unlike the other aliased columns.
        /// </summary>
        public OfiPecaSolicitadaModel ObterOfiPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction dbTransaction = null)
        {
            string SELECT = @"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   CONTATO Contato,
							   NRO_SOLICITACAO NroSolicitacao,
							   NRO_LANCAMENTO NroLancamento,
							   MOTIVO_CANCELAMENTO MotivoCancelamento,
							   REVENDA_ESTOQUE RevendaEstoque,
							   ROMANEIO Romaneio,
							   SITUACAO Situacao,
							   KIT Kit,
							   ITEM_ESTOQUE ItemEstoque,
							   QUANTIDADE Quantidade,
							   QTD_ALOCADA QtdAlocada,
							   VAL_UNITARIO ValUnitario,
							   VAL_DESCONTO ValDesconto,
							   PER_DESCONTO PerDesconto,
							   VAL_AJUSTADO ValAjustado,
							   TIPO_DESCONTO TipoDesconto,
							   DTA_SOLICITACAO DtaSolicitacao,
							   ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
							   ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
							   TIPO_PEDIDO_RENAULT TipoPedidoRenault,
							   NRO_OS_RENAULT NroOsRenault,
							   SEM_ESTOQUE SemEstoque,
							   COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
							   OIID_ILS OiidIls,
							   PECA_FABRICA PecaFabrica,
							   ATUALIZAR_PRECO AtualizarPreco,
							   ITEM_RECON ItemRecon,
							   MECANICO Mecanico,
							   DESCRICAO Descricao,
							   APROVACAO,
							   INDTOT IndTot
						  FROM OFI_PECA_SOLICITADA 
						 WHERE EMPRESA = :empresa
						   AND REVENDA = :revenda
						   AND CONTATO = :contato
						   AND NRO_SOLICITACAO = :nroSolicitacao
						   AND NRO_LANCAMENTO = :nroLancamento";

            return DbContext.Obter<OfiPecaSolicitadaModel>(SELECT, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, dbTransaction);
        }
        /// <summary>
        /// Returns the contact's request rows that are linked to the given service order. A row
        /// matches when some OFI_PECA_OS row for that order points back to it via NRO_SOLICITACAO
        /// and NRO_LANCAMENTO_SOL. That OFI_PECA_OS row's own NRO_LANCAMENTO must also be in the
        /// list.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObterOfiPecaSolicitada(int empresa, int revenda, long contato, int nroOs, List<int> nroLancamento, IDbTransaction dbTransaction = null)
        {
            string SELECT = @"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
							   CONTATO Contato,
							   NRO_SOLICITACAO NroSolicitacao,
							   NRO_LANCAMENTO NroLancamento,
							   MOTIVO_CANCELAMENTO MotivoCancelamento,
							   REVENDA_ESTOQUE RevendaEstoque,
							   ROMANEIO Romaneio,
							   SITUACAO Situacao,
							   KIT Kit,
							   ITEM_ESTOQUE ItemEstoque,
							   QUANTIDADE Quantidade,
							   QTD_ALOCADA QtdAlocada,
							   VAL_UNITARIO ValUnitario,
							   VAL_DESCONTO ValDesconto,
							   PER_DESCONTO PerDesconto,
							   VAL_AJUSTADO ValAjustado,
							   TIPO_DESCONTO TipoDesconto,
							   DTA_SOLICITACAO DtaSolicitacao,
							   ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
							   ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
							   TIPO_PEDIDO_RENAULT TipoPedidoRenault,
							   NRO_OS_RENAULT NroOsRenault,
							   SEM_ESTOQUE SemEstoque,
							   COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
							   OIID_ILS OiidIls,
							   PECA_FABRICA PecaFabrica,
							   ATUALIZAR_PRECO AtualizarPreco,
							   ITEM_RECON ItemRecon,
							   MECANICO Mecanico,
							   DESCRICAO Descricao,
							   APROVACAO,
							   INDTOT IndTot
						  FROM OFI_PECA_SOLICITADA PS
						 WHERE EMPRESA = :empresa
						   AND REVENDA = :revenda
						   AND CONTATO = :contato
						   and     exists(select  1
                                                 from    OFI_PECA_OS PO
                                                 where   PO.NRO_OS = :NRO_OS
                                                 and     PO.EMPRESA = PS.EMPRESA
                                                 and     PO.REVENDA = PS.REVENDA
                                                 and     PO.CONTATO = PS.CONTATO
                                                 and     PO.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                                                 and     PO.NRO_LANCAMENTO_SOL = PS.NRO_LANCAMENTO
                                                 and     PO.NRO_LANCAMENTO in :nroLancamento ) ";
                                                
            // nroOs is bound under the name NRO_OS to match the subquery parameter, and the list
            // is bound to the IN clause.
            return DbContext.ObterLista<OfiPecaSolicitadaModel>(SELECT, new { empresa, revenda, contato, NRO_OS = nroOs, nroLancamento }, dbTransaction);
        }
        /// <summary>
        /// Lists each distinct request number recorded for the contact; the query has no ORDER BY,
        /// so the order is not fixed.
        /// </summary>
        public List<int> ObterNroSolicitacoes(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            string SELECT = @"SELECT DISTINCT NRO_SOLICITACAO NroSolicitacao
						  FROM OFI_PECA_SOLICITADA 
						 WHERE EMPRESA = :empresa
						   AND REVENDA = :revenda
						   AND CONTATO = :contato ";

            return DbContext.ObterListaScalar<int>(SELECT, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Sets the situation of one entry and, only when qtdAlocada has a value, also its
        /// allocated quantity. Passing null leaves the stored quantity unchanged and cannot clear
        /// it.
        /// </summary>
        public void AtualizaSituacaoQtdAlocada(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, int situacao, decimal? qtdAlocada = null, IDbTransaction transaction = null)
        {
            string UPDATE = $@"UPDATE 
								OFI_PECA_SOLICITADA
							SET 
								SITUACAO = :Situacao
							{(qtdAlocada != null ? ", QTD_ALOCADA = :QtdAlocada " : "")}
							WHERE 
								EMPRESA = :Empresa 
							AND REVENDA = :Revenda 
							AND CONTATO = :Contato
							AND NRO_SOLICITACAO = :NroSolicitacao
							AND NRO_LANCAMENTO = :NroLancamento
							";
            // qtdAlocada is always sent, even when the SQL has no matching placeholder. The
            // affected row count is discarded, so a key that matches nothing passes silently.
            this.DbContext.Execute(UPDATE, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, situacao, qtdAlocada }, transaction);
        }

        /// <summary>
        /// Lists a contact's entries, optionally narrowed to one request and optionally enriched
        /// with public item data. With only the first three arguments, this overload is the one
        /// chosen, since the others require more parameters.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObterOfiPecaSolicitada(int empresa, int revenda, long contato, int? nroSolicitacao = null, bool? consultaItemEstoquePublico = null, IDbTransaction dbTransaction = null)
        {
            string complementaQuery = string.Empty;
            string selectItemEstoquePublico = string.Empty;
            string joinItemEstoquePublico = string.Empty;

            // A null, zero or negative request number adds no filter and returns all requests of
            // the contact. A positive one, such as 7, is written into the SQL as " AND
            // OPS.NRO_SOLICITACAO = 7".
            if ((nroSolicitacao ?? 0) > 0) complementaQuery = $" AND OPS.NRO_SOLICITACAO = {nroSolicitacao}";
            // The extra columns start with a comma because SELECT_OFI_PECA_SOLICITADO ends without
            // one. The inner join drops entries whose item has no PEC_ITEM_ESTOQUE row for the
            // same company.
            if (consultaItemEstoquePublico ?? false)
            {
                selectItemEstoquePublico = @", PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico
								  , PIE.DES_ITEM_ESTOQUE Descricao ";
                joinItemEstoquePublico = @" inner join PEC_ITEM_ESTOQUE PIE on (OPS.EMPRESA = PIE.EMPRESA and OPS.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)";
            }

            // The shared column list expects the table aliased as OPS, which this FROM clause
            // provides.
            string SELECT = SELECT_OFI_PECA_SOLICITADO + $@" {selectItemEstoquePublico}
						FROM OFI_PECA_SOLICITADA OPS
						{joinItemEstoquePublico}
						WHERE OPS.EMPRESA = :empresa
							AND OPS.REVENDA = :revenda
							AND OPS.CONTATO = :contato
							{complementaQuery}";

            return DbContext.ObterLista<OfiPecaSolicitadaModel>(SELECT, new { empresa, revenda, contato }, dbTransaction);
        }

        /// <summary>
        /// Shared column list for OFI_PECA_SOLICITADA aliased as OPS, mapped to
        /// OfiPecaSolicitadaModel property names. It has no FROM clause and no trailing comma. It
        /// omits MECANICO and DESCRICAO, which the single-row lookup reads.
        /// </summary>
        public const string SELECT_OFI_PECA_SOLICITADO = @"SELECT	OPS.EMPRESA Empresa,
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
																	OPS.INDTOT IndTot";
    }
}

/*
 * Reads and writes order-item rows of PEC_ITEM_PEDIDO, keyed by empresa, revenda, pedido and
 * item_estoque. Instance methods go through the DbContext handed to BaseModulo, using named bind
 * parameters and, on most methods, an optional caller transaction. Static methods build SQL with
 * interpolated values, run it through Conexao.GetInstance(), and first require a user function
 * from UsuariosModulo.VerificaFuncao. Most write methods report the affected row count as a
 * Portuguese message, and several turn any database exception into a BeltaroException carrying
 * CodigoStatusWarning. AlteraSituacaoItemPedido also writes a before/after change log through the
 * instance's FuncoesGerais.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data-access module for PEC_ITEM_PEDIDO. Each SELECT aliases columns to the model's property
    /// names so the mapper can fill the returned objects by name.
    /// </summary>
    public class PecItemPedidoModulo : BaseModulo
    {
        /// <summary>
        /// Status code attached to every BeltaroException raised in this class, both for permission
        /// denials and for database errors.
        /// </summary>
        public const int CodigoStatusWarning = 412;

        /// <summary>
        /// Chains to the context constructor with null and leaves it to BaseModulo to decide what
        /// DbContext becomes in that case.
        /// </summary>
        public PecItemPedidoModulo() : this(null)
        {
        }

        /// <summary>
        /// Used only by AlteraSituacaoItemPedido to record the change log. One instance is created
        /// per module object.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The context passed here backs every instance method. The static methods do not use it;
        /// they go through Conexao.GetInstance() instead.
        /// </summary>
        public PecItemPedidoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every item of one order. Only the 25 base columns are selected, so the fourteen
        /// extra columns read by ObterListaCompletaPecItemPedido stay at their model defaults on
        /// these objects.
        /// </summary>
        public List<PecItemPedidoModel> ObterListaPecItemPedido(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            var strComando = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PEDIDO Pedido,
					ITEM_ESTOQUE ItemEstoque,
					QTDE_PEDIDA QtdePedida,
					QTDE_BAIXADA QtdeBaixada,
					DTA_BAIXA DtaBaixa,
					SITUACAO Situacao,
					DTA_EMISSAO DtaEmissao,
					QTDE_VINCULADA QtdeVinculada,
					QTDE_BO_TRANSPORTE QtdeBoTransporte,
					PRECO_UNITARIO PrecoUnitario,
					PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
					PEDIDO_MONTADORA PedidoMontadora,
					DTA_EMISSAO_NOTA DtaEmissaoNota,
					NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
					CONTATO Contato,
					NRO_OS NroOs,
					PEDIDO_DSH PedidoDsh,
					ORDEM_ITEM_PEDIDO OrdemItemPedido,
					VENDEDOR_SOLICITANTE VendedorSolicitante,
					ORDER_SAP_PLR4 OrderSapPlr4,
					ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
					FLAG_CANCEL_PLR4 FlagCancelPlr4 FROM PEC_ITEM_PEDIDO  WHERE EMPRESA = :empresa AND REVENDA = :revenda and PEDIDO = :pedido ";
            // The anonymous object's property names match the :empresa, :revenda and :pedido bind
            // names. The transaction is passed through so the read can share the caller's open
            // transaction.
            return DbContext.ObterLista<PecItemPedidoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido
            }, transaction);
        }

        /// <summary>
        /// Looks up a single item by its full four-part key. This method takes no transaction
        /// argument, so it cannot join one the caller has open.
        /// </summary>
        public PecItemPedidoModel ObterPecItemPedido(int empresa, int revenda, string pedido, int itemEstoque)
        {
            var strComando = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PEDIDO Pedido,
					ITEM_ESTOQUE ItemEstoque,
					QTDE_PEDIDA QtdePedida,
					QTDE_BAIXADA QtdeBaixada,
					DTA_BAIXA DtaBaixa,
					SITUACAO Situacao,
					DTA_EMISSAO DtaEmissao,
					QTDE_VINCULADA QtdeVinculada,
					QTDE_BO_TRANSPORTE QtdeBoTransporte,
					PRECO_UNITARIO PrecoUnitario,
					PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
					PEDIDO_MONTADORA PedidoMontadora,
					DTA_EMISSAO_NOTA DtaEmissaoNota,
					NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
					CONTATO Contato,
					NRO_OS NroOs,
					PEDIDO_DSH PedidoDsh,
					ORDEM_ITEM_PEDIDO OrdemItemPedido,
					VENDEDOR_SOLICITANTE VendedorSolicitante,
					ORDER_SAP_PLR4 OrderSapPlr4,
					ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
					FLAG_CANCEL_PLR4 FlagCancelPlr4 FROM PEC_ITEM_PEDIDO  WHERE EMPRESA = :empresa AND REVENDA = :revenda and PEDIDO = :pedido and ITEM_ESTOQUE = :itemEstoque ";
            return DbContext.Obter<PecItemPedidoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido,
                itemEstoque = itemEstoque
            });
        }

        /// <summary>
        /// Returns every item of every order for one empresa and revenda, because there is no
        /// pedido filter. This is the only read in the class that selects the fourteen extra
        /// columns, from PEDIDO_DIMS through STATUS_PD001.
        /// </summary>
        public List<PecItemPedidoModel> ObterListaCompletaPecItemPedido(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var strComando = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						PEDIDO Pedido,
						ITEM_ESTOQUE ItemEstoque,
						QTDE_PEDIDA QtdePedida,
						QTDE_BAIXADA QtdeBaixada,
						DTA_BAIXA DtaBaixa,
						SITUACAO Situacao,
						DTA_EMISSAO DtaEmissao,
						QTDE_VINCULADA QtdeVinculada,
						QTDE_BO_TRANSPORTE QtdeBoTransporte,
						PRECO_UNITARIO PrecoUnitario,
						PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
						PEDIDO_MONTADORA PedidoMontadora,
						DTA_EMISSAO_NOTA DtaEmissaoNota,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
						CONTATO Contato,
						NRO_OS NroOs,
						PEDIDO_DSH PedidoDsh,
						ORDEM_ITEM_PEDIDO OrdemItemPedido,
						VENDEDOR_SOLICITANTE VendedorSolicitante,
						ORDER_SAP_PLR4 OrderSapPlr4,
						ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
						FLAG_CANCEL_PLR4 FlagCancelPlr4,
						PEDIDO_DIMS PedidoDims,
						PEDIDO_MONTADORA_ITEM PedidoMontadoraItem,
						CD_PEDIDO_OV_RIM CdPedidoOvRim,
						NUM_ITEM_OV_RIM NumItemOvRim,
						DT_PEDIDO_OV_RIM DtPedidoOvRim,
						ORIGEM_ITEM_RIM OrigemItemRim,
						MOTIVO_NAO_CRIADO MotivoNaoCriado,
						PEDIDO_DSH_ITEM PedidoDshItem,
						CD_FORNECEDOR_RIM CdFornecedorRim,
						NM_FORNECEDOR_RIM NmFornecedorRim,
						DT_PEDIDO_DSH_ITEM DtPedidoDshItem,
						STATUS_ITEM_OV StatusItemOv,
						STATUS_ITEM_ORDER_RIM StatusItemOrderRim,
						STATUS_PD001 StatusPd001
					FROM PEC_ITEM_PEDIDO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            // The result size grows with the whole branch's order history, since only empresa and
            // revenda restrict the rows.
            return DbContext.ObterLista<PecItemPedidoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda
            }, transaction);
        }

        /// <summary>
        /// The bind names :Empresa, :Revenda, :Pedido and :ItemEstoque are capitalised so they can
        /// be read straight from the properties of identificadorRegistro. No anonymous object is
        /// built for them.
        /// </summary>
        public PecItemPedidoModel ObterRegistroPecItemPedido(PecItemPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strComando = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PEDIDO Pedido,
					ITEM_ESTOQUE ItemEstoque,
					QTDE_PEDIDA QtdePedida,
					QTDE_BAIXADA QtdeBaixada,
					DTA_BAIXA DtaBaixa,
					SITUACAO Situacao,
					DTA_EMISSAO DtaEmissao,
					QTDE_VINCULADA QtdeVinculada,
					QTDE_BO_TRANSPORTE QtdeBoTransporte,
					PRECO_UNITARIO PrecoUnitario,
					PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
					PEDIDO_MONTADORA PedidoMontadora,
					DTA_EMISSAO_NOTA DtaEmissaoNota,
					NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
					CONTATO Contato,
					NRO_OS NroOs,
					PEDIDO_DSH PedidoDsh,
					ORDEM_ITEM_PEDIDO OrdemItemPedido,
					VENDEDOR_SOLICITANTE VendedorSolicitante,
					ORDER_SAP_PLR4 OrderSapPlr4,
					ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
					FLAG_CANCEL_PLR4 FlagCancelPlr4 FROM PEC_ITEM_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido
					AND ITEM_ESTOQUE = :ItemEstoque";
            // The base model itself is passed as the parameter object. It must therefore expose
            // those four properties under exactly these names.
            return DbContext.Obter<PecItemPedidoModel>(strComando, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts only the 25 base columns. The fourteen extra columns receive whatever the table
        /// supplies for them. Unlike the update and delete methods, this one has no try/catch, so a
        /// database error reaches the caller unwrapped.
        /// </summary>
        public string CriaRegistroPecItemPedido(PecItemPedidoModel registro, IDbTransaction transaction = null)
        {
            var strComando = @"INSERT INTO PEC_ITEM_PEDIDO (EMPRESA,
					REVENDA,
					PEDIDO,
					ITEM_ESTOQUE,
					QTDE_PEDIDA,
					QTDE_BAIXADA,
					DTA_BAIXA,
					SITUACAO,
					DTA_EMISSAO,
					QTDE_VINCULADA,
					QTDE_BO_TRANSPORTE,
					PRECO_UNITARIO,
					PERC_DESC_LOTE_ECONOMICO,
					PEDIDO_MONTADORA,
					DTA_EMISSAO_NOTA,
					NUMERO_NOTA_FISCAL,
					DTA_PROVAVEL_RECEBIMENTO,
					CONTATO,
					NRO_OS,
					PEDIDO_DSH,
					ORDEM_ITEM_PEDIDO,
					VENDEDOR_SOLICITANTE,
					ORDER_SAP_PLR4,
					ORDER_ITEM_SAP_PLR4,
					FLAG_CANCEL_PLR4) VALUES (:Empresa,
					:Revenda,
					:Pedido,
					:ItemEstoque,
					:QtdePedida,
					:QtdeBaixada,
					:DtaBaixa,
					:Situacao,
					:DtaEmissao,
					:QtdeVinculada,
					:QtdeBoTransporte,
					:PrecoUnitario,
					:PercDescLoteEconomico,
					:PedidoMontadora,
					:DtaEmissaoNota,
					:NumeroNotaFiscal,
					:DtaProvavelRecebimento,
					:Contato,
					:NroOs,
					:PedidoDsh,
					:OrdemItemPedido,
					:VendedorSolicitante,
					:OrderSapPlr4,
					:OrderItemSapPlr4,
					:FlagCancelPlr4)";
            // A row count above zero is reported as success. Any other count returns the "Nenhum
            // registro" message rather than throwing.
            if (DbContext.Execute(strComando, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }


        /// <summary>
        /// Overwrites all 39 columns, including the four key columns, so the row's key itself can
        /// change. The WHERE clause locates the row by its old key through the :Original* bind
        /// names.
        /// </summary>
        public string AlteraRegistroPecItemPedido(PecItemPedidoModel registro, PecItemPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE PEC_ITEM_PEDIDO SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					PEDIDO = :Pedido,
					ITEM_ESTOQUE = :ItemEstoque,
					QTDE_PEDIDA = :QtdePedida,
					QTDE_BAIXADA = :QtdeBaixada,
					DTA_BAIXA = :DtaBaixa,
					SITUACAO = :Situacao,
					DTA_EMISSAO = :DtaEmissao,
					QTDE_VINCULADA = :QtdeVinculada,
					QTDE_BO_TRANSPORTE = :QtdeBoTransporte,
					PRECO_UNITARIO = :PrecoUnitario,
					PERC_DESC_LOTE_ECONOMICO = :PercDescLoteEconomico,
					PEDIDO_MONTADORA = :PedidoMontadora,
					DTA_EMISSAO_NOTA = :DtaEmissaoNota,
					NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
					DTA_PROVAVEL_RECEBIMENTO = :DtaProvavelRecebimento,
					CONTATO = :Contato,
					NRO_OS = :NroOs,
					PEDIDO_DSH = :PedidoDsh,
					ORDEM_ITEM_PEDIDO = :OrdemItemPedido,
					VENDEDOR_SOLICITANTE = :VendedorSolicitante,
					ORDER_SAP_PLR4 = :OrderSapPlr4,
					ORDER_ITEM_SAP_PLR4 = :OrderItemSapPlr4,
                    FLAG_CANCEL_PLR4 = :FlagCancelPlr4,
					PEDIDO_DIMS = :PedidoDims,
					PEDIDO_MONTADORA_ITEM = :PedidoMontadoraItem,
					CD_PEDIDO_OV_RIM = :CdPedidoOvRim,
					NUM_ITEM_OV_RIM = :NumItemOvRim,
					DT_PEDIDO_OV_RIM = :DtPedidoOvRim,
					ORIGEM_ITEM_RIM = :OrigemItemRim,
					MOTIVO_NAO_CRIADO = :MotivoNaoCriado,
					PEDIDO_DSH_ITEM = :PedidoDshItem,
					CD_FORNECEDOR_RIM = :CdFornecedorRim,
					NM_FORNECEDOR_RIM = :NmFornecedorRim,
					DT_PEDIDO_DSH_ITEM = :DtPedidoDshItem,
					STATUS_ITEM_OV = :StatusItemOv,
					STATUS_ITEM_ORDER_RIM = :StatusItemOrderRim,
					STATUS_PD001 = :StatusPd001
				    WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PEDIDO = :OriginalPedido
					AND ITEM_ESTOQUE = :OriginalItemEstoque";
            try
            {
                // Both the new values and the Original* key values come from one
                // PecItemPedidoUpdateModel built from registro and identificadorRegistro. Its
                // property names must match every bind name in the statement.
                if (DbContext.Execute(strComando, new PecItemPedidoUpdateModel(registro, identificadorRegistro),
                    transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Every exception is rewrapped here, whatever its cause. The original exception's
                // text is appended to the message, and the status is set to CodigoStatusWarning.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Deletes one item by its full key. A PecItemPedidoModel is built purely to carry the four
        /// bind values.
        /// </summary>
        public string ExcluiRegistroPecItemPedido(int Empresa, int Revenda, string Pedido, int ItemEstoque, IDbTransaction transaction = null)
        {
            var strComando = @"DELETE FROM PEC_ITEM_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido
					AND ITEM_ESTOQUE = :ItemEstoque";
            try
            {
                int registrosExcluidos = DbContext.Execute(strComando, new PecItemPedidoModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Pedido = Pedido,
                    ItemEstoque = ItemEstoque
                }, transaction);
                // The count is echoed back in the message. For example, one deleted row yields "1
                // registro(s) excluído(s) com sucesso".
                if (registrosExcluidos > 0)
                    return registrosExcluidos + " registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_ITEM_PEDIDO'." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Static method that returns the open ordered quantity of one stock item, summed across
        /// every revenda of the empresa. It first requires function 14 for codigoUsuario and throws
        /// BeltaroException with CodigoStatusWarning if the user lacks it.
        /// </summary>
        public static int QuantidadePedidaItem(int empresa, int codigoItem, int codigoUsuario)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(codigoUsuario, 14);
            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 14 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", statusCode: CodigoStatusWarning);
            }
            // Only rows with situation other than '9' and not yet fully received count toward the
            // sum. For example, rows with pedida/baixada of 10/4, 5/5 and 3/0 give 6 + 3 = 9; the
            // 5/5 row is excluded by QTDE_PEDIDA > QTDE_BAIXADA.
            var strComando = $@" SELECT 
                        SUM (QTDE_PEDIDA - QTDE_BAIXADA) TotalPedido
                    FROM PEC_ITEM_PEDIDO
                    WHERE 
                        EMPRESA = {empresa}
                        AND ITEM_ESTOQUE = {codigoItem}
                        AND SITUACAO <> '9'
                        AND QTDE_PEDIDA > QTDE_BAIXADA ";

            // The query runs through the Conexao singleton rather than DbContext, so it sees no
            // caller transaction.
            DataSet ds = Conexao.GetInstance().GetData(strComando);
            int quantidade = 0;
            // When no row qualifies, SUM yields NULL, which reads as an empty string and leaves
            // the result at 0.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["TotalPedido"].ToString().Length > 0)
                {
                    // Text that does not parse as Int32, such as a fractional sum, also yields 0
                    // instead of throwing.
                    quantidade = Int32.TryParse((ds.Tables[0].Rows[0]["TotalPedido"].ToString()), out var qtde) ? qtde : 0;
                }
            }
            return quantidade;
        }

        /// <summary>
        /// Requires function 17. For a TOYO brand the order code shown comes from PED.PEDIDO_SELROZO
        /// instead of PIP.PEDIDO. Each flag left false adds a filter, so the default call is the
        /// narrowest query.
        /// </summary>
        public static List<PecItemPedidoSelPecaPaiModel> ObtemDetalhesPedidosDoItem(FiltroPedidosSelPecaPaiModel filtro)
        {
            // Default column for the order code that is shown. It is spliced into the SELECT list
            // as raw text.
            var pedidoPeca = @"PIP.PEDIDO";

            // Requires function 17 for filtro.Usuario before any query runs. The same check guards
            // QuantidadeTransitoMontadora.
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(filtro.Usuario, 17);
            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 17 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", statusCode: CodigoStatusWarning);
            }

            // The brand is resolved from filtro.Empresa and filtro.Revenda. When the check
            // matches, CodigoPedido is read from the order header (PED) instead of the item row.
            if (CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(filtro.Empresa, filtro.Revenda), "TOYO"))
            {
                pedidoPeca = @"PED.PEDIDO_SELROZO";
            }

            // Joins each item row to its order header on empresa, revenda and pedido. COALESCE
            // falls back to the header's emission date when the item's own date is null.
            var strComando = $@" SELECT 
                        PIP.REVENDA Revenda,
                        {pedidoPeca} CodigoPedido,
                        PIP.QTDE_PEDIDA QuantidadePedida,
                        PIP.QTDE_BAIXADA QuantidadeBaixada,
                        PIP.DTA_BAIXA DataBaixa,
                        COALESCE (PIP.DTA_EMISSAO, PED.DTA_EMISSAO) DataEmissao,
                        PIP.SITUACAO SituacaoItem,
                        PIP.QTDE_BO_TRANSPORTE QuantidadeBoTransporte,
                        PED.SITUACAO SituacaoPedido,
                        PIP.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                        PIP.DTA_EMISSAO_NOTA DataEmissaoNota,
                        PIP.DTA_PROVAVEL_RECEBIMENTO DataProvavelRecebimento
                    FROM 
                        PEC_ITEM_PEDIDO PIP,
                        PEC_PEDIDO PED 
                    WHERE PIP.EMPRESA = {filtro.Empresa}
                        AND PIP.ITEM_ESTOQUE = {filtro.CodigoEstoque}
                        AND PED.EMPRESA = PIP.EMPRESA
                        AND PED.REVENDA = PIP.REVENDA
                        AND PED.PEDIDO  = PIP.PEDIDO ";

            // When MostrarTodasFiliais is false, results are limited to filtro.Revenda; otherwise
            // every revenda of the empresa is included.
            if (!filtro.MostrarTodasFiliais)
            {
                strComando += $" AND PIP.REVENDA = {filtro.Revenda} ";
            }
            // When MostrarPedidosCancelados is false, rows whose item situation (PIP.SITUACAO) is
            // '9' are dropped.
            if (!filtro.MostrarPedidosCancelados)
            {
                strComando += " AND PIP.SITUACAO <> '9' ";
            }
            // When MostrarPecasCanceladas is false, rows whose order-header situation
            // (PED.SITUACAO) is '9' are dropped.
            if (!filtro.MostrarPecasCanceladas)
            {
                strComando += " AND PED.SITUACAO <> '9' ";
            }
            // Unlike the three flags above, this filter is added when the flag is true. It keeps
            // only items that are not yet fully received.
            if (filtro.ApenasPendentes)
            {
                strComando += " AND PIP.QTDE_PEDIDA > PIP.QTDE_BAIXADA ";
            }
            // Sorts by the item's own DTA_EMISSAO, not by the COALESCE'd DataEmissao that is
            // returned.
            strComando += " ORDER BY PIP.DTA_EMISSAO ";

            List<PecItemPedidoSelPecaPaiModel> dados = Conexao.GetInstance().ObterLista<PecItemPedidoSelPecaPaiModel>(strComando, true);

            // Each row receives two labels from the same code table. The order situation is read
            // with legendaItem false, so code 2 is labelled differently for the header.
            foreach (var item in dados)
            {
                item.DescricaoSituacaoItem = DescricaoSituacao(item.SituacaoItem, true);
                item.DescricaoSituacaoPedido = DescricaoSituacao(item.SituacaoPedido, false);
            }

            return dados;
        }

        /// <summary>
        /// Maps a one-digit situation code to its label by array index. Unparseable input such as
        /// null or "A" becomes 10 ("-"), and values above 10 are clamped to 10. For example, "3"
        /// gives "Atendido Total" and "9" gives "Cancelado".
        /// </summary>
        private static string DescricaoSituacao(string situacao, bool legendaItem)
        {
            string[] descricoesSituacoes = {"Normal", "Backorder", "Atendido Parcial",
                "Atendido Total", "Trânsito", "A.B.O.", "B.O.F.", "Pedido Fracionado Confirmado",
                "Pedido Fracionado Aguardando Confirmação", "Cancelado", "-", "Retido" };

            int indexSituacao;

            indexSituacao = int.TryParse(situacao, out var index) ? index : 10;
            if (indexSituacao > 10)
            {
                indexSituacao = 10;
            }
            // Code 2 splits by context: for an item it reads "Atendido Parcial", but for an order
            // header (legendaItem false) it is redirected to index 11, "Retido".
            if (indexSituacao == 2 && !legendaItem)
            {
                indexSituacao = 11;
            }

            return descricoesSituacoes[indexSituacao];
        }

        /// <summary>
        /// Static method that sums quantities on invoice items for this stock item. It counts only
        /// items with a linked order, on invoices with STATUS 'A', whose transaction type has TIPO
        /// 'E' and SUBTIPO_TRANSACAO 'N'.
        /// </summary>
        public static double QuantidadeTransitoMontadora(FiltroPedidosSelPecaPaiModel filtro)
        {
            RespostaFuncao respostaFuncao = UsuariosModulo.VerificaFuncao(filtro.Usuario, 17);
            if (respostaFuncao.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 17 - " + respostaFuncao.DescricaoFuncao + " para consultar esse serviço.", statusCode: CodigoStatusWarning);
            }

            // The invoice header and item are matched on all six columns that identify an invoice
            // line's parent. Transaction types are resolved through FAT_TIPO_TRANSACAO.
            var strComando = $@" SELECT 
                        SUM(FMI.QUANTIDADE) Quantidade
                        FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_MOVIMENTO_ITEM FMI
                            ON (FMC.EMPRESA            = FMI.EMPRESA
                                AND FMC.REVENDA        = FMI.REVENDA
                                AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                AND FMC.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL
                                AND FMC.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO
                                AND FMC.CONTADOR           = FMI.CONTADOR)
                            INNER JOIN FAT_TIPO_TRANSACAO FTT
                            ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                        WHERE FMC.EMPRESA = {filtro.Empresa}
                            AND   FMC.STATUS  = 'A'
                            AND   FMI.ITEM_ESTOQUE = {filtro.CodigoEstoque}
                            AND   FMI.PEDIDO is not null
                            AND   FTT.TIPO    = 'E'
                            AND   FTT.SUBTIPO_TRANSACAO = 'N' ";

            // Applies the same branch rule as ObtemDetalhesPedidosDoItem, filtering on the invoice
            // header's REVENDA.
            if (!filtro.MostrarTodasFiliais)
            {
                strComando += $" AND FMC.REVENDA = {filtro.Revenda} ";
            }

            DataSet ds = Conexao.GetInstance().GetData(strComando);

            double quantidadeTransito = 0;
            // A NULL sum when nothing matches, or text that fails double.TryParse, leaves the
            // result at 0.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["Quantidade"].ToString().Length > 0)
                {
                    quantidadeTransito = double.TryParse((ds.Tables[0].Rows[0]["Quantidade"].ToString()), out var qtde) ? qtde : 0;
                }
            }

            return quantidadeTransito;
        }

        /// <summary>
        /// Selects the same columns with the same filter as ObterListaPecItemPedido. The only
        /// differences are the capitalised bind names used here.
        /// </summary>
        public List<PecItemPedidoModel> ObterItensPedido(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
        {
            var strComando = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					PEDIDO Pedido,
					ITEM_ESTOQUE ItemEstoque,
					QTDE_PEDIDA QtdePedida,
					QTDE_BAIXADA QtdeBaixada,
					DTA_BAIXA DtaBaixa,
					SITUACAO Situacao,
					DTA_EMISSAO DtaEmissao,
					QTDE_VINCULADA QtdeVinculada,
					QTDE_BO_TRANSPORTE QtdeBoTransporte,
					PRECO_UNITARIO PrecoUnitario,
					PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
					PEDIDO_MONTADORA PedidoMontadora,
					DTA_EMISSAO_NOTA DtaEmissaoNota,
					NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
					CONTATO Contato,
					NRO_OS NroOs,
					PEDIDO_DSH PedidoDsh,
					ORDEM_ITEM_PEDIDO OrdemItemPedido,
					VENDEDOR_SOLICITANTE VendedorSolicitante,
					ORDER_SAP_PLR4 OrderSapPlr4,
					ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
					FLAG_CANCEL_PLR4 FlagCancelPlr4 FROM PEC_ITEM_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido";
            return DbContext.ObterLista<PecItemPedidoModel>(strComando, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Pedido = Pedido
            }, transaction);
        }

        /// <summary>
        /// Changes only VENDEDOR_SOLICITANTE on one item. The affected row count is discarded, so a
        /// key that matches no row passes silently.
        /// </summary>
        public void AlteraVendedorSolicitante(int empresa, int revenda, int itemEstoque, string pedido, int vendedorSolicitante, IDbTransaction transaction = null)
        {
            const string strComando = @"UPDATE
								PEC_ITEM_PEDIDO
							SET
								VENDEDOR_SOLICITANTE = :VendedorSolicitante
							WHERE
								EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND ITEM_ESTOQUE = :ItemEstoque
								AND PEDIDO = :Pedido";

            DbContext.Execute(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                itemEstoque = itemEstoque,
                pedido = pedido,
                vendedorSolicitante = vendedorSolicitante,
            }, transaction);
        }

        /// <summary>
        /// Removes every item of the order in a single statement. Passing the caller's transaction
        /// lets this delete commit or roll back together with related changes.
        /// </summary>
        public void DeletaPedidosTabelaPecItemPedido(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
        {
            string strComando = @" delete from PEC_ITEM_PEDIDO
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda 
                              and PEDIDO = :Pedido ";

            DbContext.Execute(strComando, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Pedido = Pedido
            }, transaction);
        }

        /// <summary>
        /// Builds the item list for printing an order, joined to stock data for packaging, tax and
        /// description. CustoUnitario and CustoTotal are the constant 0.00 on every row.
        /// </summary>
        public List<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel> RetornaListaPedidos(int empresa, int revenda, string pedido, string sequenciaOrdenacao)
        {
            string ordenacao = "";
            // An empty or null sequence skips ObterOrdenacao entirely. Results then sort by
            // E.ITEM_EDICAO.
            if (!string.IsNullOrEmpty(sequenciaOrdenacao))
            {
                ordenacao = this.ObterOrdenacao(sequenciaOrdenacao);
            }
            else
            {
                ordenacao = " E.ITEM_EDICAO ";
            }

            // The ORDER BY text is concatenated, not bound, because bind variables cannot name
            // columns. Only the column fragments produced by ObterOrdenacao or the default reach
            // it.
            var strComando = @"         select P.ITEM_ESTOQUE as ItemEstoque,
                                              P.PEDIDO as Pedido,
                                              P.QTDE_PEDIDA as Qtde,
                                              P.PRECO_UNITARIO as PrecoUnitario,
                                              P.PERC_DESC_LOTE_ECONOMICO as PercLote,
                                              E.QTD_EMBALAGEM as QtdEmbalagem,
                                              E.ITEM_EDICAO as ItemEdicao,
                                              E.EMPRESA as Empresa, 
                                              E.FORNECEDOR as Fornecedor, 
                                              E.LOTE_ECONOMICO as LoteEconomico, 
                                              E.ALIQUOTA_IPI as AliquotaIpi, 
                                              E.DES_ITEM_ESTOQUE as DesItemEstoque, 
                                              E.POSICAO_FISCAL as PosicaoFiscal, 
                                              0.00 as CustoUnitario, 
                                              0.00 as CustoTotal 
                                         from PEC_ITEM_PEDIDO P inner join PEC_ITEM_ESTOQUE E on (P.EMPRESA = E.EMPRESA and 
                                                                                                  P.ITEM_ESTOQUE = E.ITEM_ESTOQUE)
                                        where P.EMPRESA = :empresa
                                          and P.REVENDA = :revenda
                                          and P.PEDIDO = :pedido
                                        order by " + ordenacao;

            return DbContext.ObterLista<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido
            });
        }

        /// <summary>
        /// Turns a sequence such as "1,2" into up to two ORDER BY columns. Commas are removed, and
        /// the first and second remaining characters are parsed as digits.
        /// </summary>
        private string ObterOrdenacao(string SequenciaOrdenacao)
        {
            string retorno = "";

            int seq1 = 0;
            int seq2 = 0;

            string valSeqOrdenacao = SequenciaOrdenacao.Replace(",", "");

            // A first character that is not a digit makes int.Parse throw FormatException. Input
            // consisting only of commas leaves nothing for Substring and throws
            // ArgumentOutOfRangeException.
            seq1 = int.Parse(valSeqOrdenacao.Substring(0, 1));
            // This test means the cleaned string has at least two characters. Any characters after
            // the second are ignored.
            if ((valSeqOrdenacao.Length - 2) >= 0)
            {
                seq2 = int.Parse(valSeqOrdenacao.Substring(1, 1));
            }

            IList<int> seqOrdena = new List<int>();
            seqOrdena.Add(seq1);
            seqOrdena.Add(seq2);

            foreach (var seqItem in seqOrdena)
            {
                // A zero digit, including seq2's default when only one digit was given, adds
                // nothing. Each positive digit matching an ORDENACAO_PEDIDO_PECA member appends
                // that member's column.
                if (seqItem > 0)
                {
                    if (!string.IsNullOrEmpty(retorno))
                    {
                        retorno += ",";
                    }
                    switch (seqItem)
                    {
                        case (int)ORDENACAO_PEDIDO_PECA.CODIGO_INVERTIDO:
                            retorno += " E.CODIGO_INVERTIDO ";
                            break;
                        case (int)ORDENACAO_PEDIDO_PECA.ITEM_ESTOQUE_PUB:
                            retorno += " E.ITEM_ESTOQUE_PUB ";
                            break;
                    }
                }
            }
            // When no digit selected a column, the default ITEM_EDICAO ordering is used. This
            // matches the empty-input case in RetornaListaPedidos.
            if (string.IsNullOrEmpty(retorno))
            {
                retorno = " E.ITEM_EDICAO ";
            }

            return retorno;
        }

        /// <summary>
        /// Sums the ordered quantity of this order's items whose economic lot is loteEconomico and
        /// whose public code is not numeric. For example, codes "12345" with qty 2 and "AB-1" with
        /// qty 3 give 3.
        /// </summary>
        public int BuscaItensMultimarcas(int empresa, int revenda, string pedido, string loteEconomico)
        {
            int retorno = 0;
            var strComando = @" select PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                                PIP.QTDE_PEDIDA as QtdePedida
                           from PEC_ITEM_PEDIDO PIP 
                          inner join PEC_ITEM_ESTOQUE PIE on (PIP.EMPRESA = PIE.EMPRESA and
                                                              PIP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                          inner join PEC_LOTE_ECONOMICO PLE on (PLE.EMPRESA = PIE.EMPRESA and 
                                                                PLE.COD_LOTE = PIE.LOTE_ECONOMICO)
                          where PIP.EMPRESA        = :empresa
                            and PIP.REVENDA        = :revenda
                            and PIP.PEDIDO         = :pedido
                            and PLE.COD_LOTE       = :loteEconomico ";

            List<RelatorioImpressaoPedidoPecaBuscaItensMultimarcaModel> multimarca = DbContext.ObterLista<RelatorioImpressaoPedidoPecaBuscaItensMultimarcaModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido,
                loteEconomico = loteEconomico
            });

            // A null list is treated like an empty one, and the method returns 0.
            if (multimarca != null)
            {
                foreach (var item in multimarca)
                {
                    // CNPUtils.IsNumber decides which items count: only codes it rejects as
                    // numbers contribute their quantity.
                    if (!CNPUtils.IsNumber(item.ItemEstoquePub))
                    {
                        retorno += item.QtdePedida;
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Changes one item's situation and logs the change. The caller's item is left untouched
        /// and serves as the "before" image, while a clone carries the new value as the "after"
        /// image.
        /// </summary>
        public void AlteraSituacaoItemPedido(PecItemPedidoModel item, char situacao)
        {
            // Clone must return a PecItemPedidoModel; otherwise the `as` cast yields null and the
            // following line throws NullReferenceException.
            var version = item.Clone() as PecItemPedidoModel;
            version!.Situacao = situacao;

            var strComando = @"UPDATE PEC_ITEM_PEDIDO 
                                      SET SITUACAO = :Situacao
                                      WHERE EMPRESA    = :Empresa
                                      AND REVENDA      = :Revenda
                                      AND PEDIDO       = :Pedido
                                      AND ITEM_ESTOQUE = :ItemEstoque";

            // The key is read from the original item, and only SITUACAO is written. This call
            // takes no transaction, so the update runs on its own.
            DbContext.Execute(strComando, new
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Pedido = item.Pedido,
                ItemEstoque = item.ItemEstoque,
                Situacao = version.Situacao
            });

            // The log is written after the update, with action "A" and a record key such as
            // "1-2-PED01-345". It compares item against version to record the before and after
            // values.
            _funcoesGerais.GravaLogAlteracao(item.Empresa, item.Revenda, "A", "PEC_ITEM_PEDIDO", $"{item.Empresa}-{item.Revenda}-{item.Pedido}-{item.ItemEstoque}", item, version);
        }

        /// <summary>
        /// Returns a light view of one order's items with stock edition and description. Rows are
        /// sorted alphabetically by description.
        /// </summary>
        public List<PecItemPedidoResumido> ListaItensPedidoResumido(int empresa, int revenda, string pedido)
        {
            string strComando = @" select P.EMPRESA as Empresa,
                                      P.REVENDA as Revenda,
                                      P.PEDIDO as Pedido,
                                      E.ITEM_EDICAO as ItemEdicao,
                                      E.DES_ITEM_ESTOQUE as DesItemEstoque, 
                                      P.QTDE_PEDIDA as QtdePedida,
                                      P.QTDE_BAIXADA as QtdeBaixada
                                from PEC_ITEM_PEDIDO P inner join PEC_ITEM_ESTOQUE E on (P.EMPRESA = E.EMPRESA and 
                                                                                        P.ITEM_ESTOQUE = E.ITEM_ESTOQUE)
                            where P.EMPRESA = :empresa
                                and P.REVENDA = :revenda
                                and P.PEDIDO = :pedido
                            order by E.DES_ITEM_ESTOQUE";

            return DbContext.ObterLista<PecItemPedidoResumido>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido
            });
        }

        /// <summary>
        /// Finds an item row, in any order, with enough unlinked quantity for the request. Only
        /// Pedido and QtdePedida are filled on the result.
        /// </summary>
        public PecItemPedidoModel ObterItemPendentePedido(int empresa, int revenda, int itemEstoque, double quantidade)
        {
            // Situations '0', '1' and '4' are the codes DescricaoSituacao labels Normal, Backorder
            // and Trânsito. For example, pedida 10 and vinculada 7 qualify for quantidade 3 but
            // not for 4.
            var strComando = @"SELECT PEDIDO Pedido,
                                       QTDE_PEDIDA QtdePedida
                                FROM PEC_ITEM_PEDIDO 
                                WHERE EMPRESA    = :empresa
                                  AND REVENDA        = :revenda
                                  AND ITEM_ESTOQUE   = :itemEstoque
                                  AND (QTDE_PEDIDA-QTDE_VINCULADA) >= :quantidade 
                                  AND SITUACAO IN ('0', '1', '4')";
            // The query has no ORDER BY. When several orders qualify, the SQL does not fix which
            // row is returned.
            return DbContext.Obter<PecItemPedidoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                itemEstoque = itemEstoque,
                quantidade = quantidade
            });
        }

        /// <summary>
        /// Adds quantidade to the item's linked quantity inside the UPDATE itself, so the change is
        /// relative to the value stored at execution time. A negative quantidade lowers it.
        /// </summary>
        public void AtualizaQtdeVinculada(int empresa, int revenda, string pedido, int itemEstoque, double quantidade, IDbTransaction dbTransaction = null)
        {
            // This statement does not recheck the capacity tested by ObterItemPendentePedido; the
            // read and the increment are separate statements.
            var strComando = @"UPDATE PEC_ITEM_PEDIDO 
                                SET QTDE_VINCULADA = QTDE_VINCULADA + :quantidade 
                                 WHERE EMPRESA    = :empresa
                                   AND REVENDA        = :revenda 
                                   AND PEDIDO     = :pedido 
                                   AND ITEM_ESTOQUE   = :itemEstoque";

            DbContext.Execute(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido,
                itemEstoque = itemEstoque,
                quantidade = quantidade,
            }, dbTransaction);
        }

        /// <summary>
        /// Reports whether any item of the order has STATUS_PD001 equal to 'O' or 'E'. COUNT always
        /// returns one row, so the scalar is never missing.
        /// </summary>
        public bool PossuiItensCancelados(int empresa, int revenda, string pedido)
        {
            var strComando = @"SELECT COUNT(1) 
                           FROM PEC_ITEM_PEDIDO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND PEDIDO  = :pedido
                             AND ((STATUS_PD001 = 'O') OR (STATUS_PD001 = 'E'))";

            return DbContext.ObterScalar<int>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido
            }) > 0;
        }

        /// <summary>
        /// Reads QTDE_PEDIDA for one item. If itemEstoque is null, the SQL comparison ITEM_ESTOQUE
        /// = NULL matches no row.
        /// </summary>
        public int? RetornaQtdePedida(int empresa, int revenda, string pedido, int? itemEstoque)
        {
            var strComando = @"SELECT QTDE_PEDIDA
                           FROM PEC_ITEM_PEDIDO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND PEDIDO  = :pedido 
                             AND ITEM_ESTOQUE = :itemEstoque ";

            return DbContext.ObterScalar<int?>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido,
                itemEstoque = itemEstoque
            });
        }

        /// <summary>
        /// Changes only SITUACAO, with key and value taken from the request. A row count of zero
        /// returns the "Nenhuma situação" message, while database errors become BeltaroException.
        /// </summary>
        public string AlteraSituacaoPecItemPedido(ItemPedidoRequest registro, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE PEC_ITEM_PEDIDO SET
						SITUACAO = :Situacao
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido
					AND ITEM_ESTOQUE = :ItemEstoque";
            try
            {
                if (DbContext.Execute(strComando, new
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    Pedido = registro.Pedido,
                    ItemEstoque = registro.ItemEstoque,
                    Situacao = registro.Situacao,
                }, transaction) > 0)
                    return "Situação atualizado com sucesso";
                else
                    return "Nenhuma situação foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar situação na tabela 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Writes the requested quantity and unit price together on one item. QTDE_BAIXADA and
        /// QTDE_VINCULADA are not touched, so they are not adjusted to the new quantity.
        /// </summary>
        public string AlteraQtdePrecoPecItemPedido(EditarPecItemPedidoRequest request, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE PEC_ITEM_PEDIDO SET 
					QTDE_PEDIDA = :QtdePedida,
					PRECO_UNITARIO = :PrecoUnitario
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido
					AND ITEM_ESTOQUE = :ItemEstoque";
            try
            {
                if (DbContext.Execute(strComando, new
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Pedido = request.Pedido,
                    ItemEstoque = request.ItemEstoque,
                    QtdePedida = request.QtdePedida,
                    PrecoUnitario = request.PrecoUnitario,
                }, transaction) > 0)
                    return "Quantidade e Preço atualizado com sucesso";
                else
                    return "Nenhuma Quantidade ou Preço foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar Quantidade e Preço na tabela 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Sets PEDIDO_MONTADORA on a single item identified by its full key.
        /// AlterarPedidoMontadora sets the same column on every item of an order.
        /// </summary>
        public string AlteraNomePedidoPecItemPedido(PedidoPecItemRevendaRequest editaPedido, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE PEC_ITEM_PEDIDO SET
						PEDIDO_MONTADORA = :PedidoMontadora
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND PEDIDO = :Pedido
					AND ITEM_ESTOQUE = :ItemEstoque";
            try
            {
                if (DbContext.Execute(strComando, new
                {
                    Empresa = editaPedido.Empresa,
                    Revenda = editaPedido.Revenda,
                    Pedido = editaPedido.Pedido,
                    ItemEstoque = editaPedido.ItemEstoque,
                    PedidoMontadora = editaPedido.PedidoMontadora,
                }, transaction) > 0)
                    return "Nome pedido atualizado com sucesso";
                else
                    return "Nenhuma nome pedido foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar nome pedido na tabela 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Has no ITEM_ESTOQUE condition, so every item of the order receives the same
        /// PEDIDO_MONTADORA. The request object is bound directly and must expose Empresa, Revenda,
        /// Pedido and PedidoMontadora.
        /// </summary>
        public string AlterarPedidoMontadora(PedidoMontadoraRequest montadoraRequest, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE PEC_ITEM_PEDIDO SET 
						PEDIDO_MONTADORA = :PedidoMontadora 
					WHERE
						EMPRESA = :Empresa AND 
					    REVENDA = :Revenda AND 
					    PEDIDO = :Pedido ";
            try
            {
                if (DbContext.Execute(strComando, montadoraRequest, transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar o campo PEDIDO_MONTADORA na tabela 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, statusCode: CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Lists, for each item of one order, the ordered quantity with the stock item's public
        /// code and its coding-system field. Stock rows are joined on empresa and item.
        /// </summary>
        public List<PecItemEstoquePedidoRennotiaTransmissaoModel> ObterListaItemEstoquePedidoRennotiaTransmissao(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string strComando = @"SELECT
	                                P.QTDE_PEDIDA QtdePedida,
	                                I.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                                I.SIST_CODIFICACAO_MB SistCodificacaoMb
                                FROM
	                                PEC_ITEM_ESTOQUE I,
	                                PEC_ITEM_PEDIDO P
                                WHERE
	                                P.EMPRESA = I.EMPRESA
	                                AND P.ITEM_ESTOQUE = I.ITEM_ESTOQUE
	                                AND P.EMPRESA = :Empresa
	                                AND P.REVENDA = :Revenda
	                                AND P.PEDIDO = :Pedido";

            return DbContext.ObterLista<PecItemEstoquePedidoRennotiaTransmissaoModel>(strComando, new
            {
                empresa = empresa,
                revenda = revenda,
                pedido = pedido
            }, transaction);
        }
    }
}

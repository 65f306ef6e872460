using System;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using Dapper;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Atualiza as informações de OfiPecaPendente e CrmAtividade de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        /// <summary>
        /// Módulo da ordem de serviço que abre o contato do ajuste, no contexto deste módulo.
        /// </summary>
        private OfiOrdemServicoModulo ofiOrdemServicoModulo => new OfiOrdemServicoModulo(DbContext);

        /// <summary>
        /// Adjusts pending workshop parts: for each contact of the branch that has pending rows for
        /// both items, the substituted item's rows in that contact get CONTADOR set to the
        /// substitute row's CONTADOR plus one. For example, a substitute row with CONTADOR 2 sets
        /// the substituted row to 3. A contact holding only the substituted item is not selected
        /// and stays unchanged.
        /// </summary>
        private void ProcessarOfiPecaPendente(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // The self-join pairs the substitute row (OPPA) with the substituted row (OPPB) of the
            // same company, branch and contact; one result comes back per pair, so a contact with
            // several rows of either item yields several results and several updates.
            string sql = @"
        SELECT OPPA.CONTADOR AS Contador, OPPA.CONTATO AS Contato
        FROM OFI_PECA_PENDENTE OPPA, OFI_PECA_PENDENTE OPPB
        WHERE OPPA.EMPRESA = OPPB.EMPRESA
          AND OPPA.REVENDA = OPPB.REVENDA
          AND OPPA.CONTATO = OPPB.CONTATO
          AND OPPA.EMPRESA = :Empresa
          AND OPPA.REVENDA = :Revenda
          AND OPPA.ITEM_ESTOQUE = :ItemEstoqueSubstituto
          AND OPPB.ITEM_ESTOQUE = :ItemEstoqueSubstituido";

            var data = DbContext.ObterLista<OfiPecaPendenteBaseModel>(sql, new
            {
                Empresa                = request.Empresa,
                Revenda                = request.Revenda,
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque
            }, transaction);

            foreach (var item in data)
            {
                // The counter comes from the substitute's row and is written onto the substituted
                // item's rows of that contact.
                int contador = item.Contador + 1;
                sql = @"UPDATE OFI_PECA_PENDENTE 
                 SET CONTADOR = :cont
                 WHERE EMPRESA = :Empresa
                   AND REVENDA = :Revenda
                   AND CONTATO = :contato
                   AND ITEM_ESTOQUE = :ItemEstoqueSubstituido";

                DbContext.Execute(sql, new
                {
                    cont                   = contador,
                    Empresa                = request.Empresa,
                    Revenda                = request.Revenda,
                    contato                = item.Contato,
                    ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque
                }, transaction);
            }
        }

        /// <summary>
        /// Atualiza as informações de PecItemPedido de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void ProcessarPecItemPedido(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // Every order line of the substituted item is listed, and the LEFT JOIN attaches the
            // same order's line for the substitute when one exists; otherwise the R columns come
            // back null.
            string sql = @"
        SELECT PIP.PEDIDO Pedido, 
               PIP.QTDE_PEDIDA QtdePedida,
               PIP.QTDE_BAIXADA QtdeBaixada,
               PIP.QTDE_VINCULADA QtdeVinculada,
               PIP.QTDE_BO_TRANSPORTE QtdeBoTransporte,
               PIP.ITEM_ESTOQUE ItemEstoque,
               TB.PEDIDO as PedidoR, 
               TB.QTDE_PEDIDA QtdePedidaR,
               TB.QTDE_BAIXADA QtdeBaixadaR,
               TB.QTDE_VINCULADA QtdeVinculadaR,
               TB.QTDE_BO_TRANSPORTE QtdeBoTransporteR,
               TB.ITEM_ESTOQUE ItemR 
        FROM PEC_ITEM_PEDIDO PIP 
        LEFT JOIN (select * from PEC_ITEM_PEDIDO PIP2 
                           where PIP2.EMPRESA = :Empresa
                           and PIP2.REVENDA = :Revenda
                           and PIP2.ITEM_ESTOQUE = :ItemEstoqueSubstituto) TB
              ON (TB.PEDIDO = PIP.PEDIDO
               and TB.EMPRESA = PIP.EMPRESA
               and TB.REVENDA = PIP.REVENDA)
           WHERE PIP.EMPRESA = :Empresa
             and PIP.REVENDA = :Revenda
             and PIP.ITEM_ESTOQUE = :ItemEstoqueSubstituido
          ORDER BY PIP.PEDIDO";

            var data = DbContext.ObterLista<RetornaPecItemPedidoParaSubstituicao>(sql, new
            {
                Empresa                = request.Empresa,
                Revenda                = request.Revenda,
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque
            }, transaction);

            // For each order, the substitute's line absorbs the substituted line's quantities and
            // the substituted line is then removed, leaving one line per order.
            foreach (var item in data)
            {
                // Each quantity becomes the sum of both lines; for example, QTDE_PEDIDA 3 on the
                // substituted line and 2 on the substitute line leaves 5 on the substitute line.
                // The row is found by PedidoR, so when the order has no substitute line PedidoR is
                // null and, by SQL null comparison, no row matches.
                sql = @"UPDATE PEC_ITEM_PEDIDO 
                 SET QTDE_PEDIDA = :QtdePedida + :QtdePedidaR,
                     QTDE_BAIXADA = :QtdeBaixada + :QtdeBaixadaR,
                     QTDE_VINCULADA = :QtdeVinculada + :QtdeVinculadaR,
                     QTDE_BO_TRANSPORTE = :QtdeBoTransporte + :QtdeBoTransporteR
                 WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituto
                   AND EMPRESA = :Empresa
                   AND REVENDA = :Revenda
                   AND PEDIDO = :PedidoR";

                DbContext.Execute(sql, new
                {
                    QtdePedida             = item.QtdePedida,
                    QtdePedidaR            = item.QtdePedidaR,
                    QtdeBaixada            = item.QtdeBaixada,
                    QtdeBaixadaR           = item.QtdeBaixadaR,
                    QtdeVinculada          = item.QtdeVinculada,
                    QtdeVinculadaR         = item.QtdeVinculadaR,
                    QtdeBoTransporte       = item.QtdeBoTransporte,
                    QtdeBoTransporteR      = item.QtdeBoTransporteR,
                    PedidoR                = item.PedidoR,
                    Empresa                = request.Empresa,
                    Revenda                = request.Revenda,
                    ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                }, transaction);

                // Deleting only after the sums are written keeps the substituted quantities from
                // being lost; it is keyed by PedidoR as well, so it matches the same orders the
                // UPDATE changed.
                sql = @"DELETE FROM PEC_ITEM_PEDIDO 
                 WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituido
                   AND EMPRESA = :Empresa
                   AND REVENDA = :Revenda
                   AND PEDIDO = :PedidoR";

                DbContext.Execute(sql, new
                {
                    Empresa                = request.Empresa,
                    Revenda                = request.Revenda,                    
                    ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                    PedidoR                = item.PedidoR
                }, transaction);
            }
        }

        /// <summary>
        /// Atualiza as informações de PecPecaOrdemCompra de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void ProcessarPecPecaOrdemCompra(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // Purchase-order rows of this branch are re-pointed to the substitute as they stand,
            // with no merging of quantities.
            string sql = @"
        UPDATE PEC_PECA_ORDEM_COMPRA
        SET ITEM_ESTOQUE = :ItemEstoqueSubstituto
        WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituido
          AND EMPRESA = :Empresa
          AND REVENDA = :Revenda";

            DbContext.Execute(sql, new
            {
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                Empresa                = request.Empresa,
                Revenda                = request.Revenda
            }, transaction);
        }

        /// <summary>
        /// Atualiza as informações de PecPecasKit de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void ProcessarPecPecasKit(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // Kit rows are filtered by company only, so the kits of every branch of the company
            // are re-pointed.
            string sql = @"
        UPDATE PEC_PECAS_KIT
        SET ITEM_ESTOQUE = :ItemEstoqueSubstituto
        WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituido
          AND EMPRESA = :Empresa";

            DbContext.Execute(sql, new
            {
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                Empresa                = request.Empresa
            }, transaction);
        }

        /// <summary>
        /// Atualiza as informações de ToyDemandaSemana de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void ProcessarToyDemandaSemana(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // Weekly demand rows of this branch are re-pointed to the substitute without merging.
            string sql = @"
        UPDATE TOY_DEMANDA_SEMANA
        SET ITEM_ESTOQUE = :ItemEstoqueSubstituto
        WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituido
          AND EMPRESA = :Empresa
          AND REVENDA = :Revenda";

            DbContext.Execute(sql, new
            {
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                Empresa                = request.Empresa,
                Revenda                = request.Revenda
            }, transaction);
        }

        /// <summary>
        /// Atualiza as informações de ToyDemandaAcessorios de acordo com a Substituição de Peças.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void ProcessarToyDemandaAcessorios(RealizaSubstituicaoPecasRequest request, IDbTransaction transaction)
        {
            // Accessory demand rows of this branch are re-pointed the same way.
            string sql = @"
        UPDATE TOY_DEMANDA_ACESSORIOS
        SET ITEM_ESTOQUE = :ItemEstoqueSubstituto
        WHERE ITEM_ESTOQUE = :ItemEstoqueSubstituido
          AND EMPRESA = :Empresa
          AND REVENDA = :Revenda";

            DbContext.Execute(sql, new
            {
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                Empresa                = request.Empresa,
                Revenda                = request.Revenda
            }, transaction);
        }

        /// <summary>
        /// Re-points the column nomeCampo of table tabela from the substituted to the substitute
        /// item; both names are placed straight into the SQL text. With usaRevenda 'S' the update
        /// is limited to the request's branch, any other value applies it company-wide.
        /// </summary>
        private void AtualizarOutrasTabelas(RealizaSubstituicaoPecasRequest request,
            string tabela, string nomeCampo, char usaRevenda, IDbTransaction transaction)
        {
            StringBuilder sql = new StringBuilder();
            // For example tabela "T" and nomeCampo "C" with usaRevenda 'S' give "UPDATE T SET C =
            // :ItemEstoqueSubstituto WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND C =
            // :ItemEstoqueSubstituido".
            sql.AppendFormat("UPDATE {0} SET {1} = :ItemEstoqueSubstituto WHERE EMPRESA = :Empresa", tabela, nomeCampo);
            if (usaRevenda == 'S')
            {
                sql.Append(" AND REVENDA = :Revenda");
            }

            sql.AppendFormat(" AND {0} = :ItemEstoqueSubstituido", nomeCampo);
            // For the OFI_PECA_OS table, rows with SITUACAO 'N' keep the substituted item.
            if (tabela.Equals(OFI_PECA_OS))
            {
                sql.Append(" AND SITUACAO <> 'N'");
            }

            if (tabela.Equals("PEC_VENDA_PERDIDA"))
            {
                // A lost-sale row is not moved when the substitute already has a row for the same
                // company, branch and DTA_VENDA_PERDIDA; the outer EMPRESA equals :Empresa, so the
                // NOT IN excludes exactly those dates.
                sql.Append(@" AND EMPRESA NOT IN (SELECT PV2.EMPRESA FROM PEC_VENDA_PERDIDA PV2 WHERE PV2.EMPRESA = :Empresa AND PV2.REVENDA = :Revenda AND PV2.ITEM_ESTOQUE = :ItemEstoqueSubstituto AND PV2.DTA_VENDA_PERDIDA = PEC_VENDA_PERDIDA.DTA_VENDA_PERDIDA)");
            }

            // Parameters the built text does not use, such as Revenda without the branch filter,
            // are passed anyway.
            DbContext.Execute(sql.ToString(), new
            {
                Empresa                = request.Empresa,
                Revenda                = request.Revenda,
                ItemEstoqueSubstituido = request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque,
                ItemEstoqueSubstituto  = request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque
            }, transaction);
        }

        /// <summary>
        /// Chooses the item and adjustment type for the Autopart record from Processo and Opcao.
        /// With Processo 'S', an entry (Opcao 'E') records the substitute with type 'P' and any
        /// other option the substituted item with 'N'; with any other Processo both choices are
        /// swapped.
        /// </summary>
        private static void AtualizarAutopartBaseadoEmOpcao(GeraMovimentoRequest model,
            string marcaRevenda, IDbTransaction transacao)
        {
            int item;
            char tipo;
            if (model.Processo == 'S')
            {
                item = model.Opcao == 'E' ? model.Request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque : model.Request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque;
                tipo = model.Opcao == 'E' ? 'P' : 'N';
            }
            else
            {
                item = model.Opcao == 'E' ? model.Request.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque : model.Request.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque;
                tipo = model.Opcao == 'E' ? 'N' : 'P';
            }

            // The quantity recorded is always QuantidadeMovto, whatever TipoQtde the movement
            // used.
            AtualizaAutopartSubstituicaoPecas(model.Request.Empresa, model.Request.Revenda, item, model.QuantidadeMovto, tipo, marcaRevenda, transacao);
        }

        /// <summary>
        /// Stores the transaction order on the item's branch row; on a printed adjustment that is
        /// an entry, the retained ICMS value is also added to VAL_ESTOQUE. This update is run
        /// without the transaction passed to the other steps.
        /// </summary>
        private void AtualizarPecItemRevenda(GeraMovimentoRequest model, int itemEstoque, int ordemTransacao, decimal valorIcmsRet)
        {
            string sql = "update pec_item_revenda set ordem_transacao = :OrdemTransacao";

            // Exits and unprinted adjustments leave VAL_ESTOQUE untouched here;
            // AtualizaQtdeValEstoque in GeraMovimento moves the stock value.
            if (model.ImprimeNFAjuste == 'S' && model.Opcao == 'E')
            {
                sql += ", VAL_ESTOQUE = VAL_ESTOQUE + :valorIcmsRet";
            }

            sql += " where empresa = :Empresa and revenda = :Revenda and item_estoque = :ItemEstoque";

            DbContext.Execute(sql, new { OrdemTransacao = ordemTransacao, valorIcmsRet, Empresa = model.Request.Empresa, Revenda = model.Request.Revenda, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Returns the fiscal-document settings for the adjustment. Without printing
        /// (ImprimeNFAjuste not 'S') the result is 'N', no service record, null form fields, form
        /// code 0 and series "AJII".
        /// </summary>
        private (char impreNFAjuste, bool criarRegistroNFServico, char? formulario, char? seqNota, int? notaFiscal, int codFormularioSaida, string serieNotaFiscal) ConfigurarNotaFiscalAjuste(GeraMovimentoRequest model, IDbTransaction transacao = null)
        {
            char impreNFAjuste = 'N';
            bool criarRegistroNFServico = false;
            char? formulario = null;
            char? seqNota = null;
            int? notaFiscal = null;
            int codFormularioSaida = 0;
            string serieNotaFiscal = "AJII";

            if (model.ImprimeNFAjuste == 'S')
            {
                impreNFAjuste = 'S';

                // An exit (Opcao 'S') takes the branch's exit form and any other option the entry
                // form.
                if (model.Opcao == 'S')
                {
                    codFormularioSaida = this.moduloGerRevenda.BuscaFormularioNotas(model.Request.Empresa,
                        model.Request.Revenda, 'S','P').FormularioNota;
                }
                else
                {
                    codFormularioSaida = this.moduloGerRevenda.BuscaFormularioNotas(model.Request.Empresa,
                        model.Request.Revenda, 'E', 'P').FormularioNota;
                }

                // The series comes from the chosen form code and replaces the "AJII" default.
                serieNotaFiscal = new FuncoesGeraisOficinaModulo().BuscaSerieNota(model.Request.Empresa, model.Request.Revenda, codFormularioSaida);

                // Only when GER_REVENDA.USA_NFE is exactly "S" does the adjustment become an
                // electronic note; a null or any other value keeps the printed settings without
                // form type.
                if (string.Equals(this.DbContext.Obter<string>("SELECT USA_NFE from GER_REVENDA " +
                    "WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                    new { Empresa = model.Request.Empresa, Revenda = model.Request.Revenda }, transacao), "S"))
                {
                    {
                        // Formulario 'E' later sets TipoNf 'E' and NfeSituacao 'V' on the capa,
                        // and the form code travels as the Formulario column through notaFiscal.
                        formulario = 'E';
                        seqNota = 'P';
                        notaFiscal = codFormularioSaida;
                        criarRegistroNFServico = true;
                    }
                }
            }

            return (impreNFAjuste, criarRegistroNFServico, formulario, seqNota, notaFiscal, codFormularioSaida, serieNotaFiscal);
        }

        /// <summary>
        /// Returns the document number and a new contact number; codFormulario must be the code
        /// from ConfigurarNotaFiscalAjuste, so that call has to come first.
        /// </summary>
        private (long numeroNota, int proximoContador) BuscarNumeroNotaEContato(GeraMovimentoRequest model, bool buscaProximoNumeroTran, int codFormulario, IDbTransaction transacao = null)
        {
            long numeroNota;
            int proximoContador;

            // A printed adjustment takes its number from the form's note sequence; otherwise the
            // next AJUSTE_INDIVIDUAL number of FAT_MOVIMENTO_CAPA is used, within the transaction.
            if (model.ImprimeNFAjuste == 'S')
            {
                numeroNota = new FatMovimentoCapaModulo().BuscaNumeroNF(model.Request.Empresa, model.Request.Revenda, codFormulario, 'N');
            }
            else
            {
                numeroNota = this.funcoesGerais.BuscaProximoNumeroTran(model.Request.Empresa, 
                    model.Request.Revenda, "FAT_MOVIMENTO_CAPA", "AJUSTE_INDIVIDUAL", 1, "", 0, transacao);
            }


            // ofiOrdemServicoModulo builds a new OfiOrdemServicoModulo over DbContext on each
            // access; the contact opened here is described as an inventory adjustment with origin
            // 'P'.
            proximoContador = this.ofiOrdemServicoModulo.BuscaPxContato(new BuscaPxContatoModel()
            {
                Empresa = model.Request.Empresa,
                Revenda = model.Request.Revenda,
                Departamento = model.Departamento,
                Cliente = model.ClienteRevenda,
                Usuario = model.Request.Usuario,
                DesContato = "AJUSTE DE INVENTARIO",
                Origem = 'P',
                BuscaProxNumeroTran = buscaProximoNumeroTran
            }, transacao);

            return (numeroNota, proximoContador);
        }

        /// <summary>
        /// Reserves the next billing and general operation numbers; with buscaProximoNumeroTran
        /// true the transaction-aware lookup is used, otherwise the lookup without a transaction.
        /// </summary>
        private (int opFat, int opGer) BuscarOperacoes(GeraMovimentoRequest model, bool buscaProximoNumeroTran, IDbTransaction transacao = null)
        {
            int opFat, opGer;

            if (buscaProximoNumeroTran)
            {
                opFat = this.funcoesGerais.BuscaProximoNumeroTran(model.Request.Empresa, model.Request.Revenda,
                    "FAT_OPERACAO", "OPERACAO", 1, "", 0, transacao);
                opGer = this.funcoesGerais.BuscaProximoNumeroTran(model.Request.Empresa, model.Request.Revenda,
                    "GER_OPERACAO", "OPERACAO", 1, "", 0, transacao);
            }
            else
            {
                // This branch runs outside the caller's transaction; GeraMovimento always passes
                // true and never reaches it.
                opFat = this.funcoesGerais.BuscaProximoNumero(model.Request.Empresa, model.Request.Revenda,
                    "FAT_OPERACAO", "OPERACAO", 1, "");
                opGer = this.funcoesGerais.BuscaProximoNumero(model.Request.Empresa, model.Request.Revenda,
                    "GER_OPERACAO", "OPERACAO", 1, "");
            }

            return (opFat, opGer);
        }

        /// <summary>
        /// Posts one stock movement of the substitution for the branch: an adjustment document
        /// (FAT_MOVIMENTO_CAPA with one FAT_MOVIMENTO_ITEM line) under the entry or exit
        /// transaction, numbered as ConfigurarNotaFiscalAjuste and BuscarNumeroNotaEContato give
        /// it, then the quantity of the kind asked for (TipoQtde "C" accounting, "T" third-party)
        /// moved on PEC_ITEM_REVENDA, entries adding and exits subtracting, and the manufacturer
        /// stock adjustment. Nothing is posted when there is nothing to move.
        /// </summary>
        private void GeraMovimento(GeraMovimentoRequest model, IDbTransaction transacao)
        {
            var funcoesItem = new PecItemEstoqueFuncoesModulo();

            // A true result from VerificarNecessidadeMovimento ends the method before any number
            // is reserved or row written.
            if (funcoesItem.VerificarNecessidadeMovimento(model))
            {
                return;
            }

            var empresa = model.Request.Empresa;
            var revenda = model.Request.Revenda;
            // The branch brand is needed twice: to pick the items and transaction and to decide
            // whether Autopart is updated.
            var marcaRevenda = moduloGerRevenda.ObterMarca(empresa, revenda);

            // The item moved and the transaction type (entry or exit) both come from the options
            // and the brand; the third value is not used here.
            var (itemEstoque, transacaoMovto, _) = funcoesItem.DeterminarItensETransacoes(model, marcaRevenda);

            var contabil = model.TipoQtde == "C";
            // Accounting movements move QuantidadeMovto; any other TipoQtde moves QuantidadeTerc.
            double quantidade = contabil ? model.QuantidadeMovto : model.QuantidadeTerc;

            // Third-party stock carries no value of the branch, so only accounting movements
            // take the stock value and the retained ICMS.
            decimal baseIcmsRet = contabil ? model.BaseICMRetASubs : 0;
            decimal valorIcmsRet = contabil ? model.ValorICMRetASubs ?? 0 : 0;
            decimal custoComICMSret = 0, custoSemICMSret = 0;
            if (contabil)
            {
                // The costs with and without retained ICMS are computed only for accounting
                // movements and may adjust the base and value of the retained ICMS; third-party
                // movements post zero costs.
                funcoesItem.CalcularCustosComSemICMS(model, out custoComICMSret, out custoSemICMSret, ref baseIcmsRet, ref valorIcmsRet);
            }

            // Must run before BuscarNumeroNotaEContato, which needs codFormulario; the
            // service-record flag and seqNota are discarded here.
            var (impreNFAjuste, _, formulario, _, notaFiscal, codFormulario, serieNotaFiscal) = ConfigurarNotaFiscalAjuste(model, transacao);
            var (opFat, opGer) = BuscarOperacoes(model, true, transacao);
            var (numeroNota, contato) = BuscarNumeroNotaEContato(model, true, codFormulario, transacao);

            double? basePis = null, baseCofins = null;
            // Opcao picks the entry or exit tax code of the moved item; the PIS and COFINS bases
            // are returned as percentages and may be null.
            var codigoTributacao = PegaCodTributacaoPeca(empresa, itemEstoque, model.Opcao, ref basePis, ref baseCofins);

            decimal valPis = 0, valCofins = 0, valBasePis = 0, valBaseCofins = 0;
            double pctPis = 0, pctCofins = 0;
            if (model.CalculaPisCofins && contabil)
            {
                var parametros = moduloGerRevenda.ObtemParametrosAjusteInventario(empresa, revenda);
                pctPis = parametros?.PctPis ?? 0;
                pctCofins = parametros?.PctCofins ?? 0;
                // A null base counts as 100 percent. For example, a cost without retained ICMS of
                // 200.00, base 100 and PctPis 1.65 give a PIS base of 200.00 and PIS of 3.30; each
                // step is rounded to two places.
                valBasePis = Math.Round(custoSemICMSret * (decimal)(basePis ?? 100) / 100, 2);
                valBaseCofins = Math.Round(custoSemICMSret * (decimal)(baseCofins ?? 100) / 100, 2);
                valPis = Math.Round(valBasePis * (decimal)pctPis / 100, 2);
                valCofins = Math.Round(valBaseCofins * (decimal)pctCofins / 100, 2);
            }

            var pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
            // The same transaction order is written on the item row and on the branch item row,
            // tying them to this movement.
            var ordemTransacao = pecItemRevendaModulo.BuscaBrirazoOrdemTR(empresa, revenda, itemEstoque, transacao);

            // The capa is written with counter 0 and today's date; a printed adjustment is flagged
            // 'C' for cancelling and integrated into the fiscal book and SPED PIS/COFINS, an
            // unprinted one gets 'E' and no integration flags.
            new FatMovimentoCapaModulo(DbContext).InsereAtuInventarioFatMovimentoCapa(new FatMovimentoCapaDadosModel
            {
                Empresa = empresa,
                Revenda = revenda,
                TipoTransacao = transacaoMovto,
                NumeroNotaFiscal = numeroNota,
                SerieNotaFiscal = serieNotaFiscal,
                Contador = 0,
                DtaEntradaSaida = DateTime.Now.Date,
                DtaDocumento = DateTime.Now.Date,
                Modalidade = 'V',
                Status = 'F',
                ViaTransporte = 1,
                Fatoperacao = opFat,
                Cliente = model.ClienteRevenda,
                Departamento = model.Departamento,
                Operacao = opGer,
                Usuario = model.Request.Usuario,
                Contato = contato,
                Cancelar = impreNFAjuste == 'S' ? 'C' : 'E',
                TotMercadoria = custoSemICMSret,
                TotCustoMedio = custoComICMSret,
                TotNotaFiscal = custoSemICMSret,
                ValBaseIcmRetido = baseIcmsRet,
                ValIcmsRetido = valorIcmsRet,
                SomaIcmsRetido = funcoesItem.DeterminarSomaIcmsRetCusto(model, valorIcmsRet),
                IntegracaoLivroFiscal = impreNFAjuste == 'S' ? 'S' : (char?)null,
                IntegraSpedPisCofins = impreNFAjuste == 'S' ? 'S' : (char?)null,
                TotQuantidades = (decimal?)quantidade,
                TipoNf = formulario ?? 'N',
                NfeSituacao = formulario == 'E' ? 'V' : (char?)null,
                Formulario = notaFiscal,
                UfCliente = model.InfoRevenda?.Uf,
                DtaProcessamento = DateTime.Now
            }, transacao);

            // A single item line, order 1, carries the whole movement; its real total is the cost
            // only on printed adjustments and zero otherwise.
            new FatMovimentoItemModulo(DbContext).CriaRegistroFatMovimentoItem(new Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroNotaFiscal = numeroNota,
                SerieNotaFiscal = serieNotaFiscal,
                TipoTransacao = transacaoMovto,
                Contador = 0,
                Ordem = 1,
                ItemEstoque = itemEstoque,
                Quantidade = quantidade,
                ValTotalNotaItem = custoSemICMSret,
                ValTotalRealItem = impreNFAjuste == 'S' ? custoSemICMSret : 0,
                ValCustoMedio = custoComICMSret,
                ValCustoMedioSemIcmsret = custoSemICMSret,
                ValBaseIcmRetido = baseIcmsRet,
                ValIcmsRetido = valorIcmsRet,
                CodtributacaoItem = codigoTributacao,
                BasePis = valBasePis,
                PctPis = pctPis,
                ValPis = valPis,
                BaseCofins = valBaseCofins,
                PctCofins = pctCofins,
                ValCofins = valCofins,
                OrdemTransacao = ordemTransacao,
                Calculado = 'F'
            }, transacao);

            // Entries add and exits subtract, on the accounting or the third-party quantity.
            var sinal = model.Opcao == 'E' ? 1 : -1;
            // The moved quantity goes to the CONTABIL or PERTENCE_TERCEIROS column, matching the
            // quantity chosen from TipoQtde.
            new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, itemEstoque, contabil ? "CONTABIL" : "PERTENCE_TERCEIROS", "", sinal * quantidade, DateTime.Now, transacao);

            if (contabil)
            {
                // Only accounting movements change the stock value, with the cost without retained
                // ICMS passed as both amounts and the sign taken from Opcao.
                pecItemRevendaModulo.AtualizaQtdeValEstoque(empresa, revenda, itemEstoque, custoSemICMSret, custoSemICMSret, model.Opcao == 'E' ? "+" : "-", transacao);
            }

            // Runs for third-party movements too, so the transaction order is always stored.
            AtualizarPecItemRevenda(model, itemEstoque, ordemTransacao, valorIcmsRet);

            if (contabil)
            {
                // Autopart reflects accounting stock only, so third-party movements skip it.
                AtualizarAutopartBaseadoEmOpcao(model, marcaRevenda, transacao);
            }
        }

        /// <summary>
        /// Altera InfoRevenda de um item no AUTOPART
        /// </summary>
        public static void AtualizaAutopartSubstituicaoPecas(int empresa, int revenda, int itemEstoque, int qtdPeca, char tipoAjuste, string marcaRevenda, IDbTransaction transaction = null)
        {
            VwbAjusteEstoqueModulo modVwbAjusteEstoque = new VwbAjusteEstoqueModulo();
            VwbParametroModulo vwbParametroModulo = new VwbParametroModulo();

            // Only branches of brand "VW" reach the Autopart tables, and only when their Autopart
            // parameter is 'S'; any other branch returns without changes.
            if (marcaRevenda == "VW")
            {
                try
                {
                    if (vwbParametroModulo.RetornaAutopart(empresa, revenda) == 'S')
                    {
                        // The lookup key uses the current date, as new and altered records are
                        // keyed by the date alone.
                        VwbAjusteEstoqueModel dadosVwbAjusteEstoque = modVwbAjusteEstoque.ObterRegistroVwbAjusteEstoque(new VwbAjusteEstoqueBaseModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            ItemEstoque = itemEstoque,
                            DtaDigitacao = DateTime.Now.Date,
                            TipoAjuste = tipoAjuste
                        }, transaction);

                        // One record per company, branch, item, day and adjustment type: absent,
                        // it is created with Incluido 'S' and the given quantity.
                        if (dadosVwbAjusteEstoque == null)
                        {
                            VwbAjusteEstoqueModel vwbAjuste = new VwbAjusteEstoqueModel()
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                ItemEstoque = itemEstoque,
                                DtaDigitacao = DateTime.Now.Date,
                                TipoAjuste = tipoAjuste,
                                QtdPeca = qtdPeca,
                                Incluido = 'S'
                            };

                            modVwbAjusteEstoque.CriaRegistroVwbAjusteEstoque(vwbAjuste, transaction);
                        }
                        else
                        {
                            // An existing record accumulates the quantity, for example 4 plus 3
                            // gives 7, is marked 'A' and has its transmission date and number
                            // cleared.
                            dadosVwbAjusteEstoque.QtdPeca += qtdPeca;
                            dadosVwbAjusteEstoque.Incluido = 'A';
                            dadosVwbAjusteEstoque.DtaTransmissao = null;
                            dadosVwbAjusteEstoque.NumTransmissao = null;

                            modVwbAjusteEstoque.AlteraRegistroVwbAjusteEstoque(dadosVwbAjusteEstoque, new VwbAjusteEstoqueBaseModel
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                ItemEstoque = itemEstoque,
                                DtaDigitacao = DateTime.Now.Date,
                                TipoAjuste = tipoAjuste
                            }, transaction);
                        }
                    }
                }

                catch (Exception e)
                {
                    // Any failure, including one from the parameter lookup, is rethrown as a
                    // BeltaroException with status 412 whose message embeds the original exception
                    // text.
                    throw new BeltaroException($"{"[Erro 2363] Erro durante a gravação dos registros no Autopart."}+ \r\n + {e}", null, 412);
                }
            }
        }

        /// <summary>
        /// Items are looked up by their public codes in the company; the branches come from the
        /// substitute's branch rows, so a branch that only holds the substituted item is not
        /// visited.
        /// </summary>
        public void ReorganizaQuantidadesItens(int empresa, string itemEstoquePubSubstituto, string itemEstoquePubSubstituido, int usuario)
        {
            PecItemRevendaModulo _PecItemRevendaModulo = new PecItemRevendaModulo();
            MovimentaItemModulo _MovimentaItemModulo = new MovimentaItemModulo();

            var itemSubstituto = GetPecItemEstoque(empresa, itemEstoquePubSubstituto);
            var itemSubstituido = GetPecItemEstoque(empresa, itemEstoquePubSubstituido);

            foreach (var item in _PecItemRevendaModulo.RetornaRevendaItemEstoque(empresa, itemSubstituto.ItemEstoque))
            {
                // When the substituted code is not found, only the substitute is closed and
                // corrected in each branch.
                if (itemSubstituido != null)
                {
                    // The substituted item is closed and corrected before the substitute in every
                    // branch, each with the current time.
                    _MovimentaItemModulo.LancaEncerramentoItem(item.Empresa, item.Revenda, itemSubstituido.ItemEstoque, DateTime.Now);
                    _PecItemRevendaModulo.AcertaEstoque(item.Empresa, item.Revenda, usuario, itemSubstituido.ItemEstoque);
                }

                _MovimentaItemModulo.LancaEncerramentoItem(item.Empresa, item.Revenda, itemSubstituto.ItemEstoque, DateTime.Now);
                _PecItemRevendaModulo.AcertaEstoque(item.Empresa, item.Revenda, usuario, itemSubstituto.ItemEstoque);
            }
        }

        /// <summary>
        /// Verifica mapeamentos necessários.
        /// </summary>
        /// <param name="request"></param>
        public static void VerificaMapeamento(RealizaSubstituicaoPecasRequest request, string transacaoEntrada, string transacaoSaida)
        {
            GerRevendaModulo _GerRevendaModulo = new GerRevendaModulo();

            // Runs once per branch returned for mapping and stops at the first missing mapping, so
            // one branch without a CFOP blocks the whole substitution.
            foreach (var revenda in _GerRevendaModulo.ObterListaGerRevendaParaMapeamento(request.Empresa))
            {
                //verifica se possui mapeamento de substituição
                int codTributacao;
                int codTributacaoEntrada = request.ItemSubstituido.CodigoTributacaoE;
                int codTributacaoSaida = request.ItemSubstituto.CodigoTributacaoS;
                
                // The entry side uses the substituted item's entry tax code and the exit side the
                // substitute item's exit code; a branch without a client is passed as -1.
                codTributacao = FuncoesGerais.RetornaCodTributacao(request.Empresa, revenda.Revenda, transacaoEntrada, codTributacaoEntrada, (revenda.Cliente ?? -1));
                // The tax code returned by RetornaCodTributacao only appears in the message; the
                // check itself is RetornaCFO returning -1.
                if (GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, revenda.Revenda, revenda.Uf, transacaoEntrada, (revenda.Cliente ?? -1), codTributacaoEntrada, "P", "", null) == -1)
                {
                    throw new BeltaroException($"[Erro 2251] O item [{request.ItemSubstituido.ItemEstoquePub}] do Cód Tributação [{codTributacao}] não possui CFOP mapeado para esta Empresa [{request.Empresa}] e Revenda [{revenda.Revenda}] e esta Transacao [{transacaoEntrada}].\r\n Não é possível emitir a nota fiscal.", null, 412);
                }

                codTributacao = FuncoesGerais.RetornaCodTributacao(request.Empresa, revenda.Revenda, transacaoSaida, codTributacaoSaida, (revenda.Cliente ?? -1));
                if (GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, revenda.Revenda, revenda.Uf, transacaoSaida, (revenda.Cliente ?? -1), codTributacaoSaida, "P", "", null) == -1)
                {
                    throw new BeltaroException($"[Erro 2251] O item [{request.ItemSubstituto.ItemEstoquePub}] do Cód Tributação [{codTributacao}] não possui CFOP mapeado para esta Empresa [{request.Empresa}] e Revenda [{revenda.Revenda}] e esta Transacao [{transacaoSaida}].\r\n Não é possível emitir a nota fiscal.", null, 412);
                }
            }
        }
        


        #region  "Funções de acesso a dados específicos da classe"

        /// <summary>
        /// Gera um código de tributação baseado no tipo de entrada ou saída
        /// Retorna o PIS e Cofins de acordo com o código de tributação, e
        /// Posição fiscal
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="itemEstoque">Código do item a pegar o código</param>
        /// <param name="entradaSaida">Parametro indicando se é entrada ou Saída</param>
        /// <param name="basePis">Parametro de retorno Base de PIS</param>
        /// <param name="baseCofins">Parametro de retorno Base de COFINS</param>
        /// <returns>Código de tributação</returns>
        public int PegaCodTributacaoPeca(int empresa, int itemEstoque, char entradaSaida, ref double? basePis,
                                         ref double? baseCofins)
        {
            // Wraps the full overload and drops the fiscal position it returns.
            long? posicaoFiscal = 0;

            return PegaCodTributacaoPeca(empresa, itemEstoque, entradaSaida, ref basePis, ref baseCofins, ref posicaoFiscal);
        }

        public int PegaCodTributacaoPeca(int empresa, int itemEstoque, char entradaSaida, ref double? basePis,
                                         ref double? baseCofins, ref long? posicaoFiscal)
        {
            int codigoTributacao;
            string comandoSql = "select CODIGO_TRIBUTACAO_E as CodigoTributacaoE, " +
                "                       CODIGO_TRIBUTACAO_S as CodigoTributacaoS, " +
                "                       BASE_PIS as BasePis, " +
                "                       BASE_COFINS as BaseCofins, " +
                "                       POSICAO_FISCAL as PosicaoFiscal" +
                "                 from   PEC_ITEM_ESTOQUE " +
                "                 where  EMPRESA = :empresa" +
                "                 and    ITEM_ESTOQUE = :itemEstoque ";

            var tributacaoPeca = this.DbContext.Obter<PegaCodTributacaoPecaModel>(comandoSql, new { empresa, itemEstoque });

            // 'E' selects the entry tax code and any other value the exit code.
            if (entradaSaida == 'E')
            {
                codigoTributacao = tributacaoPeca.CodigoTributacaoE;
            }
            else
            {
                codigoTributacao = tributacaoPeca.CodigoTributacaoS;
            }
            // The bases and fiscal position are overwritten whatever the caller passed in, so they
            // act as outputs.
            basePis = tributacaoPeca.BasePis;
            baseCofins = tributacaoPeca.BaseCofins;
            posicaoFiscal = tributacaoPeca.PosicaoFiscal;


            return codigoTributacao;
        }

        /// <summary>
        ///  Retorna a categoria de um item do estoque selecionada por empresa item estoque
        /// </summary>
        /// <param name="codigoEmpresa"></param>
        /// <param name="codigoItemEstoque"></param>
        /// <returns></returns>
        public int GetCategoriaPecItemEstoqueByEmpresaItemEstoque(int codigoEmpresa, int codigoItemEstoque, DbTransaction dbTransaction = null)
        {
            string comandoSql =                                                                 
                 "SELECT CATEGORIA FROM PEC_ITEM_ESTOQUE " +
                 "                      WHERE EMPRESA = :codigoEmpresa" +
                 "                      AND  ITEM_ESTOQUE = :codigoItemEstoque";
            // Reads the single CATEGORIA value of the item, optionally inside the caller's
            // transaction.
            return this.DbContext.ObterScalar<int>(comandoSql,new{codigoEmpresa, codigoItemEstoque },dbTransaction);                          
        }


        #endregion
    }
}

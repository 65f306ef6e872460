/*
 * Generates the records of items received from the manufacturer for AutoPart, along the same lines
 * as PedidosRecebidosTerceirosModulo. ExecutaGeracaoPedidosRecebidosVw reuses that class's
 * ValidaDatasRequest and InicializaConsultaPedidos on new requests built from its own. It then
 * queries the items of finalized entry movements whose source has TIPO_FONTE zero and whose order
 * has a listed VW order type. Each new item gets a VWB_PEDIDO row inserted, and an existing row
 * has its quantity updated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.VW;
using System.Dynamic;

using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.VW.Modulos;

namespace MelveLin.Fabrica.VW.Modulo.AutoPart.Processamentos
{
    /// <summary>
    /// Keeps no state of its own; the query runs through the DbContext inherited from BaseModulo.
    /// </summary>
    public class PedidosRecebidosVwModulo : BaseModulo
    {
        /// <summary>
        /// Same ATENÇÃO: [message] format as the third-party module.
        /// </summary>
        private string ProcessaAtencao(string mensagem)
        {
            return "ATENÇÃO: [" + mensagem + "]";
        }

        public string ExecutaGeracaoPedidosRecebidosVw(ExecutaGeracaoPedidosVwRequest request)
        {
            // The new request carries only the two dates, so the same 412 checks as for
            // third-party orders apply, and the caller's request is left unchanged.
            PedidosRecebidosTerceirosModulo.ValidaDatasRequest(new ExecutaGeracaoPedidosRequest
            {
                DataFinal = request.DataFinal,
                DataInicial = request.DataInicial
            });

            var listaPedidosParaExecutar = ExecutaConsulta(request);

            if (!listaPedidosParaExecutar.Any())
            {
                return this.ProcessaAtencao("Nenhum pedido recebido da montadora no período informado") + Environment.NewLine
                    + " + " + Environment.NewLine
                    + "*** GERAÇÃO DE PEDIDOS RECEBIDOS DE TERCEIROS CONCLUÍDA ***";
            }

            return ProcessaPedidosRecebidosVw(listaPedidosParaExecutar);
        }

        /// <summary>
        /// Each row's TipoPedidoVw maps to a one-letter type: 1, 4, 5, 6 and 12 give 'M', 11 gives
        /// 'A' and 3 gives 'P'. tipoPedido is declared outside the loop, but the query returns only
        /// these seven codes, so every row sets it before it is used.
        /// </summary>
        private string ProcessaPedidosRecebidosVw(List<PedidosRecebidosVwParaExecutarModel> listaPedidos)
        {
            VwbPedidoModulo modVwbPedido = new VwbPedidoModulo();

            char tipoPedido = '\0';

            foreach (PedidosRecebidosVwParaExecutarModel pedido in listaPedidos)
            {
                int qtde = (int)pedido.Quantidade;

                if (pedido.TipoPedidoVw == "1"
                    || pedido.TipoPedidoVw == "4"
                    || pedido.TipoPedidoVw == "5"
                    || pedido.TipoPedidoVw == "6"
                    || pedido.TipoPedidoVw == "12")
                {
                    tipoPedido = 'M';
                }
                else if (pedido.TipoPedidoVw == "11")
                {
                    tipoPedido = 'A';
                }
                else if (pedido.TipoPedidoVw == "3")
                {
                    tipoPedido = 'P';
                }

                // ExistePedido is VP.EMPRESA from the left join, null when no VWB_PEDIDO row
                // matches the item key. New rows are marked TipoBaixa 'E' and Incluido 'S'.
                if (!pedido.ExistePedido.HasValue)
                {
                    VwbPedidoModel vwbPedido = new VwbPedidoModel()
                    {
                        Empresa = pedido.Empresa,
                        Revenda = pedido.Revenda,
                        NumeroNotaFiscal = pedido.NumeroNotaFiscal,
                        SerieNotaFiscal = pedido.SerieNotaFiscal,
                        TipoTransacao = pedido.TipoTransacao,
                        Contador = pedido.Contador,
                        Ordem = pedido.Ordem,
                        Quantidade = qtde,
                        DtaDocumento = pedido.DtaEntradaSaida.Date,
                        TipoBaixa = 'E',
                        TipoPedido = tipoPedido,
                        Incluido = 'S',
                    };

                    modVwbPedido.CriaRegistroVwbPedido(vwbPedido, null);
                }
                else
                {
                    // For an existing row the key also carries TipoPedido and TipoBaixa 'E', and
                    // only the quantity changes. Unlike the third-party routine, the document date
                    // is not rewritten.
                    VwbPedidoBaseModel vwbPedidoBase = new VwbPedidoBaseModel()
                    {
                        Empresa = pedido.Empresa,
                        Revenda = pedido.Revenda,
                        NumeroNotaFiscal = pedido.NumeroNotaFiscal,
                        SerieNotaFiscal = pedido.SerieNotaFiscal,
                        TipoTransacao = pedido.TipoTransacao,
                        Contador = pedido.Contador,
                        Ordem = pedido.Ordem,
                        TipoPedido = tipoPedido,
                        TipoBaixa = 'E',
                    };
                    
                    modVwbPedido.AlteraQuantidadeRegistroVwbPedido(new VwbPedidoModel { Quantidade = qtde }, vwbPedidoBase, null);
                }
            }
            return Environment.NewLine + "*** GERAÇÃO DE PEDIDOS RECEBIDOS DE TERCEIROS CONCLUÍDA ***";
        }

        /// <summary>
        /// InicializaConsultaPedidos works on a copy here, so only the copy's dates are truncated.
        /// The source condition TIPO_FONTE = 0 is the complement of the third-party query's
        /// &lt;&gt; 0, so a movement item is picked up by at most one of the two routines. The
        /// inner join to PEC_PEDIDO drops items whose order is missing or has a VW type outside the
        /// listed codes.
        /// </summary>
        private List<PedidosRecebidosVwParaExecutarModel> ExecutaConsulta(ExecutaGeracaoPedidosVwRequest request)
        {
            PedidosRecebidosTerceirosModulo.InicializaConsultaPedidos(new ExecutaGeracaoPedidosRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                DataFinal = request.DataFinal,
                DataInicial = request.DataInicial,
                EmpresaRevenda = request.EmpresaRevenda
            }, out ExpandoObject parametros, out StringBuilder sqlBuilder, out StringBuilder sqlBuilder2);

            var sql = new StringBuilder();

            sql.Append($@"select MC.EMPRESA Empresa,                                        
                           MC.REVENDA Revenda,                                        
                           MI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,                             
                           MI.SERIE_NOTA_FISCAL SerieNotaFiscal,                              
                           MI.TIPO_TRANSACAO TipoTransacao,                                 
                           MI.CONTADOR Contador,                                       
                           MI.ORDEM Ordem,                                          
                           MI.QUANTIDADE Quantidade,                                     
                           MC.DTA_ENTRADA_SAIDA DtaEntradaSaida,                              
                           PP.TIPO_PEDIDO_VW TipoPedidoVw,                                 
                           VP.EMPRESA ExistePedido      
                     from               FAT_MOVIMENTO_CAPA MC                 
                       inner join       FAT_TIPO_TRANSACAO TT                 
                         on (MC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO )      
                        INNER JOIN FAT_FONTE FF ON (FF.FONTE = MC.FONTE 
                                                    AND FF.TIPO_FONTE = 0 ) 
                       inner join       FAT_MOVIMENTO_ITEM MI                 
                         on (MC.EMPRESA            = MI.EMPRESA               
                         and MC.REVENDA            = MI.REVENDA               
                         and MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL    
                         and MC.SERIE_NOTA_FISCAL  = MI.SERIE_NOTA_FISCAL     
                         and MC.TIPO_TRANSACAO     = MI.TIPO_TRANSACAO        
                         and MC.CONTADOR           = MI.CONTADOR)             
                       left outer join  VWB_PEDIDO VP                         
                         on (MI.EMPRESA            = VP.EMPRESA               
                         and MI.REVENDA            = VP.REVENDA               
                         and MI.NUMERO_NOTA_FISCAL = VP.NUMERO_NOTA_FISCAL    
                         and MI.SERIE_NOTA_FISCAL  = VP.SERIE_NOTA_FISCAL     
                         and MI.TIPO_TRANSACAO     = VP.TIPO_TRANSACAO        
                         and MI.CONTADOR           = VP.CONTADOR              
                          and MI.ORDEM              = VP.ORDEM)                
                        inner join       PEC_PEDIDO PP                    
                          on (MI.EMPRESA            = PP.EMPRESA             
                          and MI.REVENDA            = PP.REVENDA             
                          and MI.PEDIDO             = PP.PEDIDO              
                          and PP.TIPO_PEDIDO_VW in ('1','3','4','5','6','11','12'))
                      where TT.TIPO = 'E'                              
                        and MC.STATUS = 'F'                      
                      and MC.DTA_ENTRADA_SAIDA between :DataInicial and :DataFinal
                      {sqlBuilder.ToString()}
                     order by 1, 2, 3, 4, 5");

            var listaDados = base.DbContext.ObterLista<PedidosRecebidosVwParaExecutarModel>(sql.ToString(), parametros);

            return listaDados;
        }
    }
}

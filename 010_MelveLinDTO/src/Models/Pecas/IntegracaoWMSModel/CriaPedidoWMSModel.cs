/*
 * Assembles an order to create in the WMS: connection data, customer reference and order number,
 * the item list, document and label URLs, destination, shipping strategy, delivery date as text,
 * priority and options. The three bool? flags have three states, so null stays distinct from
 * false.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class CriaPedidoWMSModel
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
		public string ReferenciaCliente { get; set; }
		public string NumeroPedido { get; set; }
		public IList<Itens> ItensPedido { get; set; }
		public string DocumentoUrl { get; set; }
		public string RotuloUrl { get; set; }
		public string EnderecoDestino { get; set; }
		public string EstrategiaExpedicao { get; set; }
		public string DataEntrega { get; set; }
		public string Prioridade { get; set; }
		public bool? OrdemIniciadaDiretamente { get; set; }
		public bool? Completo { get; set; }
		public string Comentario { get; set; }
		public bool? Tarefa { get; set; }
		public string UsaServico { get; set; }
		public string UsaAgrupador { get; set; }
	}
}

/*
 * Describes a new product to register in the WMS, with the connection address and port repeated
 * from AcessoWms. Every field is a string, including numeric ones such as safety stock, decimal
 * places, dimensions, weight and volume, so callers must format those values as text before
 * filling the model.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class CadastroNovoItemWMSModel
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
		public string NumeroCliente { get; set; }
		public string Nome { get; set; }
		public string CodigoProduto { get; set; }
		public string DescricaoProduto { get; set; }
		public string EstoqueSeguranca { get; set; }
		public string Lote { get; set; }
		public string EntradaEstoque { get; set; }
		public string UnidadeMedida { get; set; }
		public string NumeroCasasDecimais { get; set; }
		public string Etiqueta { get; set; }
		public string Zona { get; set; }
		public string Altura { get; set; }
		public string Largura { get; set; }
		public string Profundidade { get; set; }
		public string Peso { get; set; }
		public string Volume { get; set; }
		public string Marca { get; set; }
	}
}

/*
 * Order item update carrying both the new record and the key of the record to replace. The
 * constructor copies every PecItemPedidoModel property from registroBase. It copies only the four
 * key fields from registroOriginal, into the Original properties, so the new key and the old key
 * can differ.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemPedidoUpdateModel : PecItemPedidoModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public string OriginalPedido { get; set; }

        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// Both arguments must be non-null, because reading a property of a null argument throws
        /// NullReferenceException. registroOriginal may be a full PecItemPedidoModel, since only
        /// its base key fields are read. Passing the same object twice gives Original values equal
        /// to the new ones.
        /// </summary>
        public PecItemPedidoUpdateModel(PecItemPedidoModel registroBase, PecItemPedidoBaseModel registroOriginal)

        {
			OriginalEmpresa = registroOriginal.Empresa;
			Empresa = registroBase.Empresa;
			OriginalRevenda = registroOriginal.Revenda;
			Revenda = registroBase.Revenda;
			OriginalPedido = registroOriginal.Pedido;
			Pedido = registroBase.Pedido;
			OriginalItemEstoque = registroOriginal.ItemEstoque;
			ItemEstoque = registroBase.ItemEstoque;
			// Each field is copied by name, so a property added to PecItemPedidoModel stays at its
			// default here until a line for it is added.
			QtdePedida = registroBase.QtdePedida;
			QtdeBaixada = registroBase.QtdeBaixada;
			DtaBaixa = registroBase.DtaBaixa;
			Situacao = registroBase.Situacao;
			DtaEmissao = registroBase.DtaEmissao;
			QtdeVinculada = registroBase.QtdeVinculada;
			QtdeBoTransporte = registroBase.QtdeBoTransporte;
			PrecoUnitario = registroBase.PrecoUnitario;
			PercDescLoteEconomico = registroBase.PercDescLoteEconomico;
			PedidoMontadora = registroBase.PedidoMontadora;
			DtaEmissaoNota = registroBase.DtaEmissaoNota;
			NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
			DtaProvavelRecebimento = registroBase.DtaProvavelRecebimento;
			Contato = registroBase.Contato;
			NroOs = registroBase.NroOs;
			PedidoDsh = registroBase.PedidoDsh;
			OrdemItemPedido = registroBase.OrdemItemPedido;
			VendedorSolicitante = registroBase.VendedorSolicitante;
			OrderSapPlr4 = registroBase.OrderSapPlr4;
			OrderItemSapPlr4 = registroBase.OrderItemSapPlr4;
			FlagCancelPlr4 = registroBase.FlagCancelPlr4;
			PedidoDims = registroBase.PedidoDims;
			PedidoMontadoraItem = registroBase.PedidoMontadoraItem;
			CdPedidoOvRim = registroBase.CdPedidoOvRim;
			NumItemOvRim = registroBase.NumItemOvRim;
			DtPedidoOvRim = registroBase.DtPedidoOvRim;
			OrigemItemRim = registroBase.OrigemItemRim;
			MotivoNaoCriado = registroBase.MotivoNaoCriado;
			PedidoDshItem = registroBase.PedidoDshItem;
			CdFornecedorRim = registroBase.CdFornecedorRim;
			NmFornecedorRim = registroBase.NmFornecedorRim;
			DtPedidoDshItem = registroBase.DtPedidoDshItem;
			StatusItemOv = registroBase.StatusItemOv;
			StatusItemOrderRim = registroBase.StatusItemOrderRim;
			StatusPd001 = registroBase.StatusPd001;
		}
    }
}

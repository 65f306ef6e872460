/*
 * Maps a vehicle proposal row onto database columns, with further members inherited from
 * VeiPropostaBaseModel. Each property except Situacao and CodigoSituacao carries a Column
 * attribute naming its upper-case column, so those two fall back to their property names for any
 * mapping. MaxLength caps string lengths during validation. Only Vendedor, Contato, DtaEmissao,
 * Situacao and CodigoSituacao are marked Required; every other member is nullable or a string.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiPropostaGeralModel : VeiPropostaBaseModel
    {
        [Required, Column("VENDEDOR")]
        public int Vendedor { get; set; }
        [Column("NEGOCIACAO_FINAL")]
        public int? NegociacaoFinal { get; set; }
        [Column("EMPRESA_VEICULO")]
        public int? EmpresaVeiculo { get; set; }
        [MaxLength(20), Column("VEICULO")]
        public string Veiculo { get; set; }
        /// <summary>
        /// Contato is a long here, while PropostaModel holds its contact code as int, so values
        /// above the int range cannot pass between the two unchanged.
        /// </summary>
        [Required, Column("CONTATO")]
        public long Contato { get; set; }
        [Required, Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }
        [Required]
        public string Situacao { get; set; }
        /// <summary>
        /// CodigoSituacao is a single char, so a multi-character situation code cannot be stored;
        /// ReturnInicializaProposta exposes its code as an int instead.
        /// </summary>
        [Required]
        public char CodigoSituacao { get; set; }
        [Column("DTA_APROVACAO_GERENTE")]
        public DateTime? DtaAprovacaoGerente { get; set; }
        [Column("DTA_APROVACAO_FINANCEIRO")]
        public DateTime? DtaAprovacaoFinanceiro { get; set; }
        /// <summary>
        /// At 3000 characters this is the largest bound in the model; Observacao below has no
        /// MaxLength, so its length is not checked by validation.
        /// </summary>
        [MaxLength(3000), Column("OBSERVACAO_INTERNA")]
        public string ObservacaoInterna { get; set; }
        [Column("PEDIDO")]
        public int? Pedido { get; set; }
        /// <summary>
        /// Flags such as TipoVenda, VdPagaFabrica and PrimeiraMoto are nullable chars, so null
        /// means unset and any other value is a single-character code.
        /// </summary>
        [Column("TIPO_VENDA")]
        public char? TipoVenda { get; set; }
        [Column("VD_PAGA_FABRICA")]
        public char? VdPagaFabrica { get; set; }
        [Column("PRIMEIRA_MOTO")]
        public char? PrimeiraMoto { get; set; }
        [MaxLength(4), Column("MARCA_PRIMEIRA_MOTO")]
        public string MarcaPrimeiraMoto { get; set; }
        [MaxLength(20), Column("MODELO_MOTO_ANTERIOR")]
        public string ModeloMotoAnterior { get; set; }
        /// <summary>
        /// PedidoFord is a long while Pedido is an int, so the two order numbers have different
        /// ranges.
        /// </summary>
        [Column("PEDIDO_FORD")]
        public long? PedidoFord { get; set; }
        [MaxLength(900), Column("DESC_ARRENDATARIO")]
        public string DescArrendatario { get; set; }
        [Column("PROPOSTA_FIB")]
        public int? PropostaFib { get; set; }
        [Column("LOG_RENAULT")]
        public char? LogRenault { get; set; }
        [Column("CODTRIBUTACAO_VEICULO")]
        public int? CodtributacaoVeiculo { get; set; }
        [MaxLength(8), Column("BANCO_PEDIDO")]
        public string BancoPedido { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [MaxLength(30), Column("PEDIDO_FABRICA")]
        public string PedidoFabrica { get; set; }
        [MaxLength(200), Column("COMENTARIOS")]
        public string Comentarios { get; set; }
        [Column("VEICULO_PREMIACAO")]
        public char? VeiculoPremiacao { get; set; }
        [Column("USU_LIBERACAO_PORTARIA")]
        public int? UsuLiberacaoPortaria { get; set; }
        [Column("DTA_LIBERACAO_PORTARIA")]
        public DateTime? DtaLiberacaoPortaria { get; set; }
        [Column("CLIENTE_USUARIO")]
        public int? ClienteUsuario { get; set; }
        [Column("COD_RELAC_PROPRIETARIO")]
        public int? CodRelacProprietario { get; set; }
        [MaxLength(15), Column("ORDEM_COMPRA_CLIENTE")]
        public string OrdemCompraCliente { get; set; }
        /// <summary>
        /// ValPresenteVenda uses decimal, whereas the VD amounts below use double.
        /// </summary>
        [Column("VAL_PRESENTE_VENDA")]
        public decimal? ValPresenteVenda { get; set; }
        [Column("DTA_CALCULO_CUSTEIO")]
        public DateTime? DtaCalculoCusteio { get; set; }
        /// <summary>
        /// The VD group pairs amounts with percentages (VlrDescontoVd with PerDescontoVd,
        /// VlrComissaoVd with PerComissaoVd); nothing in this class derives one from the other, so
        /// each is stored as given.
        /// </summary>
        [Column("PRC_PUBLICO_VD")]
        public double? PrcPublicoVd { get; set; }
        [Column("VLR_DESCONTO_VD")]
        public double? VlrDescontoVd { get; set; }
        [Column("PER_DESCONTO_VD")]
        public double? PerDescontoVd { get; set; }
        [Column("VLR_COMISSAO_VD")]
        public double? VlrComissaoVd { get; set; }
        [Column("PER_COMISSAO_VD")]
        public double? PerComissaoVd { get; set; }
        [Column("VLR_CORTESIA_VD")]
        public double? VlrCortesiaVd { get; set; }
        [MaxLength(20), Column("NRO_PROCESSO_VD")]
        public string NroProcessoVd { get; set; }
        [Column("SEGMENTO_VD")]
        public int? SegmentoVd { get; set; }
        [Column("NRO_NOTA_VD")]
        public long? NroNotaVd { get; set; }
        /// <summary>
        /// Each VD date is nullable and independent, and no order between them is enforced here.
        /// </summary>
        [Column("DTA_BAIXA_VD")]
        public DateTime? DtaBaixaVd { get; set; }
        [Column("DTA_CHEGADA_FAB_VD")]
        public DateTime? DtaChegadaFabVd { get; set; }
        [Column("DTA_ENTREGA_VD")]
        public DateTime? DtaEntregaVd { get; set; }
        [Column("DTA_CREDITO_VD")]
        public DateTime? DtaCreditoVd { get; set; }
        [MaxLength(200), Column("OBSERVACAO_1_VD")]
        public string Observacao1Vd { get; set; }
        [MaxLength(200), Column("OBSERVACAO_2_VD")]
        public string Observacao2Vd { get; set; }
        [Column("DTA_ENTRADA_SAIDA_NFE")]
        public DateTime? DtaEntradaSaidaNfe { get; set; }
        [Column("MOTIVO_COMPRA")]
        public int? MotivoCompra { get; set; }
        [MaxLength(100), Column("ID_CREDLINE")]
        public string IdCredline { get; set; }
        [Column("TRANSFERENCIA_AUTOMATICA")]
        public char? TransferenciaAutomatica { get; set; }
        [MaxLength(20), Column("TIPO_INTEGRACAO_FI")]
        public string TipoIntegracaoFi { get; set; }
        [Column("ENVIADO_DATAMART")]
        public char? EnviadoDatamart { get; set; }
        [Column("FIRM_ORDER")]
        public char? FirmOrder { get; set; }
        [Column("CLIENTE_PROPRIETARIO")]
        public int? ClienteProprietario { get; set; }
        [Column("CLIENTE_RESPONSAVEL")]
        public int? ClienteResponsavel { get; set; }
        [Column("TIPO_PINTURA_VD")]
        public char? TipoPinturaVd { get; set; }
        [MaxLength(10), Column("TIPO_VENDA_VD")]
        public string TipoVendaVd { get; set; }
        [Column("PROPOSTA_MASTER")]
        public int? PropostaMaster { get; set; }
        /// <summary>
        /// The four consent members are strings with no MaxLength, unlike the char flags above, so
        /// this model does not constrain their values or length.
        /// </summary>
        [Column("ACEITA_SMS")]
        public string AceitaSMS { get; set; }
        [Column("ACEITA_WHATSAPP")]
        public string AceitaWhatsApp { get; set; }
        [Column("ACEITA_CONTATADO")]
        public string AceitaContatado { get; set; }
        [Column("RECEBE_EMAIL")]
        public string RecebeEmail { get; set; }
    }
}

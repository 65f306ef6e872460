/*
 * Extends VeiPropostaBaseModel with dozens of column-mapped properties for a single record,
 * validated only when DataAnnotations runs. Only Vendedor, Contato, DtaEmissao and Situacao are
 * Required, and of these only the Range checks on Vendedor and Contato can actually fail. Every
 * other property is nullable and optional, with MaxLength capping the strings and letting null
 * through.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaModel : VeiPropostaBaseModel
    {
        /// <summary>
        /// Range starts at 0, so an unset Vendedor passes; 10000000, the first eight-digit value,
        /// is the first value rejected.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }

        /// <summary>
        /// The nullable ints that follow accept null and any value, since no Range is set on them.
        /// </summary>
        [Column("NEGOCIACAO_FINAL")]
        public int? NegociacaoFinal { get; set; }

        [Column("EMPRESA_VEICULO")]
        public int? EmpresaVeiculo { get; set; }

        [MaxLength(20)]
        [Column("VEICULO")]
        public string? Veiculo { get; set; }

        /// <summary>
        /// The upper bound 9999999999 does not fit in an int, so the double overload of Range is
        /// chosen and Contato is compared as a double. Every long up to that bound converts
        /// exactly, so 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable DateTime; an unset DtaEmissao keeps
        /// DateTime.MinValue and still validates.
        /// </summary>
        [Required]
        [Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }

        /// <summary>
        /// VeiPropostaSituacao applies a character set to a column of the same name, but no such
        /// check exists here, so any character passes.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("DTA_APROVACAO_GERENTE")]
        public DateTime? DtaAprovacaoGerente { get; set; }

        [Column("DTA_APROVACAO_FINANCEIRO")]
        public DateTime? DtaAprovacaoFinanceiro { get; set; }

        /// <summary>
        /// This is the largest text limit in the model; MaxLength counts characters, so 3001
        /// characters fail while null passes.
        /// </summary>
        [MaxLength(3000)]
        [Column("OBSERVACAO_INTERNA")]
        public string? ObservacaoInterna { get; set; }

        [Column("PEDIDO")]
        public int? Pedido { get; set; }

        [Column("TIPO_VENDA")]
        public char? TipoVenda { get; set; }

        [Column("VD_PAGA_FABRICA")]
        public char? VdPagaFabrica { get; set; }

        [Column("PRIMEIRA_MOTO")]
        public char? PrimeiraMoto { get; set; }

        /// <summary>
        /// MaxLength(4) rejects a fifth character; like the other capped strings here, null is
        /// allowed.
        /// </summary>
        [MaxLength(4)]
        [Column("MARCA_PRIMEIRA_MOTO")]
        public string? MarcaPrimeiraMoto { get; set; }

        [MaxLength(20)]
        [Column("MODELO_MOTO_ANTERIOR")]
        public string? ModeloMotoAnterior { get; set; }

        /// <summary>
        /// Unlike Pedido above, this is a nullable long, so values beyond the int range fit.
        /// </summary>
        [Column("PEDIDO_FORD")]
        public long? PedidoFord { get; set; }

        [MaxLength(900)]
        [Column("DESC_ARRENDATARIO")]
        public string? DescArrendatario { get; set; }


        [Column("PROPOSTA_FIB")]
        public int? PropostaFib { get; set; }

        [Column("LOG_RENAULT")]
        public char? LogRenault { get; set; }

        [Column("CODTRIBUTACAO_VEICULO")]
        public int? CodtributacaoVeiculo { get; set; }

        [MaxLength(8)]
        [Column("BANCO_PEDIDO")]
        public string? BancoPedido { get; set; }

        /// <summary>
        /// Observacao has no MaxLength, so validation puts no limit on its length.
        /// </summary>
        [Column("OBSERVACAO")]
        public string? Observacao { get; set; }

        [MaxLength(30)]
        [Column("PEDIDO_FABRICA")]
        public string? PedidoFabrica { get; set; }

        [MaxLength(200)]
        [Column("COMENTARIOS")]
        public string? Comentarios { get; set; }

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

        [MaxLength(15)]
        [Column("ORDEM_COMPRA_CLIENTE")]
        public string? OrdemCompraCliente { get; set; }

        /// <summary>
        /// ValPresenteVenda is a decimal while the amounts that follow are doubles, so combining
        /// them needs an explicit cast.
        /// </summary>
        [Column("VAL_PRESENTE_VENDA")]
        public decimal? ValPresenteVenda { get; set; }

        [Column("DTA_CALCULO_CUSTEIO")]
        public DateTime? DtaCalculoCusteio { get; set; }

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

        [MaxLength(20)]
        [Column("NRO_PROCESSO_VD")]
        public string? NroProcessoVd { get; set; }

        [Column("SEGMENTO_VD")]
        public int? SegmentoVd { get; set; }

        [Column("NRO_NOTA_VD")]
        public long? NroNotaVd { get; set; }

        [Column("DTA_BAIXA_VD")]
        public DateTime? DtaBaixaVd { get; set; }

        [Column("DTA_CHEGADA_FAB_VD")]
        public DateTime? DtaChegadaFabVd { get; set; }

        [Column("DTA_ENTREGA_VD")]
        public DateTime? DtaEntregaVd { get; set; }

        [Column("DTA_CREDITO_VD")]
        public DateTime? DtaCreditoVd { get; set; }

        [MaxLength(200)]
        [Column("OBSERVACAO_1_VD")]
        public string? Observacao1Vd { get; set; }

        [MaxLength(200)]
        [Column("OBSERVACAO_2_VD")]
        public string? Observacao2Vd { get; set; }

        [Column("DTA_ENTRADA_SAIDA_NFE")]
        public DateTime? DtaEntradaSaidaNfe { get; set; }

        [Column("MOTIVO_COMPRA")]
        public int? MotivoCompra { get; set; }

        [MaxLength(100)]
        [Column("ID_CREDLINE")]
        public string? IdCredline { get; set; }

        [Column("TRANSFERENCIA_AUTOMATICA")]
        public char? TransferenciaAutomatica { get; set; }

        [MaxLength(20)]
        [Column("TIPO_INTEGRACAO_FI")]
        public string? TipoIntegracaoFi { get; set; }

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

        [MaxLength(10)]
        [Column("TIPO_VENDA_VD")]
        public string? TipoVendaVd { get; set; }

        /// <summary>
        /// PropostaMaster is a nullable int key; null is allowed, and no Range ties it to the 1 to
        /// 9999999 span used for Proposta elsewhere.
        /// </summary>
        [Column("PROPOSTA_MASTER")]
        public int? PropostaMaster { get; set; }

        [Column("COD_ITEM_PEDIDO_COMPRA")]
        public int? CodItemPedidoCompra { get; set; }

        /// <summary>
        /// The 50-character cap applies only in this model; VeiPropostaIntegraAPI maps the same
        /// column name with no limit.
        /// </summary>
        [MaxLength(50)]
        [Column("ID_INTEGRACAO")]
        public string? IdIntegracao { get; set; }

        /// <summary>
        /// MaxLength(2) allows up to two characters, including an empty string.
        /// </summary>
        [MaxLength(2)]
        [Column("BARRAMENTO_INTEGRACAO")]
        public string? BarramentoIntegracao { get; set; }

        [Column("NRO_SOLICITACAO")]
        public int? NroSolicitacao { get; set; }

        /// <summary>
        /// The Aceita and Recebe flags are optional single characters with no allowed set, so any
        /// character or null passes.
        /// </summary>
        [Column("ACEITA_SMS")]
        public char? AceitaSms { get; set; }

        [Column("ACEITA_WHATSAPP")]
        public char? AceitaWhatsapp { get; set; }

        [Column("ACEITA_CONTATADO")]
        public char? AceitaContatado { get; set; }

        [Column("RECEBE_EMAIL")]
        public char? RecebeEmail { get; set; }

        [Column("DOCTOS_ECOMMERCE_VALIDADOS")]
        public char? DoctosEcommerceValidados { get; set; }

        /// <summary>
        /// These two strings are capped at 45 and 2 characters, and null passes both.
        /// </summary>
        [MaxLength(45)]
        [Column("PRIRALOR_RETAIL_ORDER_NO")]
        public string? PriralorRetailOrderNo { get; set; }

        [MaxLength(2)]
        [Column("PRIRALOR_STATUS_INTEGRACAO")]
        public string? PriralorStatusIntegracao { get; set; }
    }
}

/*
 * Holds one row of a proposal search. The first group of properties is tied by Column attributes
 * to upper-case column names; the group from Ficha onward has no Column attribute and covers
 * client, seller, vehicle, approval and payment details. Range and MaxLength attributes bound what
 * validation accepts, and the Portuguese messages state the digit count. Nullable types mark
 * values a proposal may lack, while Empresa, Revenda, Proposta, Vendedor, Contato, DtaEmissao and
 * Situacao cannot be null. ProcurarPropostasResult returns a list of these rows.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaPropostaResult
    {
        /// <summary>
        /// Range(0, 999999) accepts any value of up to six digits, as the message says; a negative
        /// value or 1000000 fails.
        /// </summary>
        [Required, Column("EMPRESA"), Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda is capped at two digits, from 0 to 99.
        /// </summary>
        [Required, Column("REVENDA"), Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Proposta and Vendedor share the seven-digit bound of 0 to 9999999.
        /// </summary>
        [Required, Column("PROPOSTA"), Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }
        [Required, Column("VENDEDOR"), Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Vendedor { get; set; }
        [Column("NEGOCIACAO_FINAL")]
        public int? NegociacaoFinal { get; set; }
        [Column("EMPRESA_VEICULO")]
        public int? EmpresaVeiculo { get; set; }
        /// <summary>
        /// Veiculo is a string of up to 20 characters, and EmpresaVeiculo is a nullable code kept
        /// apart from the proposal's own Empresa.
        /// </summary>
        [Column("VEICULO"), MaxLength(20)]
        public string Veiculo { get; set; }
        /// <summary>
        /// Contato is a long because its ten-digit bound, 9999999999, is larger than int.MaxValue
        /// of 2147483647; the long literal selects the double overload of Range.
        /// </summary>
        [Required, Column("CONTATO"), Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        [Required, Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// Situacao is a one-character code, while DesSituacao further down is a separate text of
        /// up to 13 characters.
        /// </summary>
        [Required, Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("DTA_APROVACAO_GERENTE")]
        public DateTime? DtaAprovacaoGerente { get; set; }
        [Column("DTA_APROVACAO_FINANCEIRO")]
        public DateTime? DtaAprovacaoFinanceiro { get; set; }
        /// <summary>
        /// MaxLength caps a string by character count; ObservacaoInterna allows the most at 3000,
        /// while Observacao has no cap.
        /// </summary>
        [Column("OBSERVACAO_INTERNA"), MaxLength(3000)]
        public string ObservacaoInterna { get; set; }
        [Column("PEDIDO")]
        public int? Pedido { get; set; }
        /// <summary>
        /// Single-character flags such as TipoVenda, VdPagaFabrica and PrimeiraMoto are nullable,
        /// so an absent value stays null instead of becoming '\0'.
        /// </summary>
        [Column("TIPO_VENDA")]
        public char? TipoVenda { get; set; }
        [Column("VD_PAGA_FABRICA")]
        public char? VdPagaFabrica { get; set; }
        [Column("PRIMEIRA_MOTO")]
        public char? PrimeiraMoto { get; set; }
        [Column("MARCA_PRIMEIRA_MOTO"), MaxLength(4)]
        public string MarcaPrimeiraMoto { get; set; }
        [Column("MODELO_MOTO_ANTERIOR"), MaxLength(20)]
        public string ModeloMotoAnterior { get; set; }
        [Column("PEDIDO_FORD")]
        public long? PedidoFord { get; set; }
        [Column("DESC_ARRENDATARIO"), MaxLength(900)]
        public string DescArrendatario { get; set; }
        [Column("PROPOSTA_FIB")]
        public int? PropostaFib { get; set; }
        [Column("LOG_RENAULT")]
        public char? LogRenault { get; set; }
        [Column("CODTRIBUTACAO_VEICULO")]
        public int? CodtributacaoVeiculo { get; set; }
        [Column("BANCO_PEDIDO"), MaxLength(8)]
        public string BancoPedido { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PEDIDO_FABRICA"), MaxLength(30)]
        public string PedidoFabrica { get; set; }
        [Column("COMENTARIOS"), MaxLength(200)]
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
        [Column("ORDEM_COMPRA_CLIENTE"), MaxLength(15)]
        public string OrdemCompraCliente { get; set; }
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
        [Column("NRO_PROCESSO_VD"), MaxLength(20)]
        public string NroProcessoVd { get; set; }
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
        [Column("OBSERVACAO_1_VD"), MaxLength(200)]
        public string Observacao1Vd { get; set; }
        [Column("OBSERVACAO_2_VD"), MaxLength(200)]
        public string Observacao2Vd { get; set; }
        [Column("DTA_ENTRADA_SAIDA_NFE")]
        public DateTime? DtaEntradaSaidaNfe { get; set; }
        [Column("MOTIVO_COMPRA")]
        public int? MotivoCompra { get; set; }
        [Column("ID_CREDLINE"), MaxLength(100)]
        public string IdCredline { get; set; }
        [Column("TRANSFERENCIA_AUTOMATICA")]
        public char? TransferenciaAutomatica { get; set; }
        [Column("TIPO_INTEGRACAO_FI"), MaxLength(20)]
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
        [Column("TIPO_VENDA_VD"), MaxLength(10)]
        public string TipoVendaVd { get; set; }
        [Column("PROPOSTA_MASTER")]
        public int? PropostaMaster { get; set; }
        [Column("COD_ITEM_PEDIDO_COMPRA")]
        public int? CodItemPedidoCompra { get; set; }
        [Column("ID_INTEGRACAO"), MaxLength(50)]
        public string IdIntegracao { get; set; }
        [Column("BARRAMENTO_INTEGRACAO"), MaxLength(2)]
        public string BarramentoIntegracao { get; set; }
        [Column("NRO_SOLICITACAO")]
        public int? NroSolicitacao { get; set; }
        /// <summary>
        /// These properties have no Column attribute, so any mapper that reads the attribute falls
        /// back to the property name itself, for example Ficha or NomeVendedor.
        /// </summary>
        public long? Ficha { get; set; }
        public int? Negociacao { get; set; }
        /// <summary>
        /// Cliente allows eight digits, from 0 to 99999999, which is one more digit than Proposta
        /// and Vendedor allow.
        /// </summary>
        [Required, Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
        [Required, MaxLength(70)]
        public string Nome { get; set; }
        public char? NovoUsado { get; set; }
        /// <summary>
        /// PrcPublicoVD1 and ValDesconto are decimal, while the similar PrcPublicoVd and
        /// VlrDescontoVd above are double. Going from double to decimal needs an explicit cast, and
        /// either conversion can round.
        /// </summary>
        public decimal? PrcPublicoVD1 { get; set; }
        public decimal? ValDesconto { get; set; }
        public double? PerDesconto { get; set; }
        /// <summary>
        /// Fisjur is a required char with no nullable form, so it holds '\0' when it has not been
        /// set.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }
        [MaxLength(14)]
        public string Cpfcnpj { get; set; }
        [Required, MaxLength(50)]
        public string NomeVendedor { get; set; }
        /// <summary>
        /// Chassi and Placa are capped at 17 and 7 characters; a longer value fails validation and
        /// is not truncated.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }
        [MaxLength(7)]
        public string Placa { get; set; }
        public decimal? ValCustoContabil { get; set; }
        public DateTime? DtaVenda { get; set; }
        public long? NroNotaf { get; set; }
        [MaxLength(100)]
        public string DesModelo { get; set; }
        [MaxLength(30)]
        public string DesFamilia { get; set; }
        [MaxLength(13)]
        public string DesSituacao { get; set; }
        [MaxLength(15)]
        public string UsuGerencial { get; set; }
        public DateTime? DtaAprGerencial { get; set; }
        public DateTime? DtaAprFinanceira { get; set; }
        public DateTime? DtaCancelamento { get; set; }
        [MaxLength(15)]
        public string UsuCancelamento { get; set; }
        /// <summary>
        /// Pagamentos is a single nullable decimal, not a list of payments.
        /// </summary>
        public decimal? Pagamentos { get; set; }
        [MaxLength(40)]
        public string DesCor { get; set; }
        [MaxLength(40)]
        public string DesCorInterna { get; set; }
        [MaxLength(50)]
        public string DesSegmento { get; set; }
        /// <summary>
        /// Opcionais is one string of at most 144 characters rather than a collection.
        /// </summary>
        [MaxLength(144)]
        public string Opcionais { get; set; }
        [MaxLength(2)]
        public string SituacaoVeiculo { get; set; }
        /// <summary>
        /// DiasProposta is a required double, so it can carry a fractional day count such as 2.5.
        /// </summary>
        [Required]
        public double DiasProposta { get; set; }
        /// <summary>
        /// IdNegociacao is an uncapped string that is separate from the int? Negociacao above.
        /// </summary>
        public string IdNegociacao { get; set; }
    }
}

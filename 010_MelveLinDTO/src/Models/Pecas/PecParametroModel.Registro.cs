/*
 * Holds one row of a parts parameter table as a plain data object. Each property is bound to a
 * database column by its Column attribute, and the Required, MaxLength and Range attributes set
 * which values a record may carry. The class has no methods or logic, so the attribute list is its
 * whole contract for whatever validates or maps it. Non-nullable value properties always carry
 * some value. Nullable properties and strings may be null, which is how an absent setting is
 * represented. Members inherited from PecParametroBaseModel complete the record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Extends PecParametroBaseModel only with mapped auto-properties and adds no constructor. A
    /// new instance therefore starts with every char at '\0', every number at zero, and every
    /// nullable and string at null. Its Required value fields must be assigned before validating it
    /// means anything.
    /// </summary>
    public class PecParametroModel : PecParametroBaseModel
    {

        /// <summary>
        /// Required on a non-nullable char cannot fail under DataAnnotations validation, because
        /// the boxed value is never null. An instance whose flag was never assigned still holds
        /// '\0' and passes, so callers must set it themselves. The same holds for every Required
        /// char, decimal, int and double in this class.
        /// </summary>
        [Required]
        [Column("VENDA_PERDIDA")]
        public char VendaPerdida{ get; set; }

        [Required]
        [Column("AGRUPAMENTO")]
        public char Agrupamento{ get; set; }

        /// <summary>
        /// Required rejects null, an empty string and a whitespace-only string, and MaxLength(3)
        /// rejects anything over three characters. Accepted values therefore have one to three
        /// characters with at least one non-blank: "AB" passes, while "" and "ABCD" fail.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public String TipoTransacao{ get; set; }

        /// <summary>
        /// Stored as decimal, which holds base-10 fractions exactly, unlike the double properties
        /// such as Rentabilidade. C# does not convert implicitly between decimal and double, so
        /// arithmetic mixing the two needs an explicit cast.
        /// </summary>
        [Required]
        [Column("VAL_PECA_1")]
        public decimal ValPeca1{ get; set; }

        [Required]
        [Column("VAL_PECA_3")]
        public decimal ValPeca3{ get; set; }

        /// <summary>
        /// Range(0, 99999) bounds the value inclusively: 0 and 99999 pass, while -1 or 100000 fail
        /// with the attached message. Negative numbers are rejected as well, even though the
        /// message speaks only of a digit count.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("FRACAO_0_1")]
        public int Fracao01{ get; set; }

        /// <summary>
        /// Same inclusive 0 to 99999 bound as Fracao01. Each property is checked on its own, so no
        /// attribute relates one value to the other.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("FRACAO_1_2")]
        public int Fracao12{ get; set; }

        /// <summary>
        /// First of the many char? flags. Unlike the Required char fields, these can be null, so
        /// code reading them must handle null as well as whatever character is stored, rather than
        /// assume a default.
        /// </summary>
        [Column("CONTROLA_ROMANEIO")]
        public char? ControlaRomaneio{ get; set; }

        /// <summary>
        /// Not Required, so null and an empty string both pass. MaxLength(400) constrains only
        /// non-null values, so a 401-character note fails validation.
        /// </summary>
        [MaxLength(400)]
        [Column("OBS_ORCAMENTO")]
        public String ObsOrcamento{ get; set; }

        /// <summary>
        /// A double cannot be null, so Required always passes here. A stored 0 cannot be told apart
        /// from a value that was never assigned.
        /// </summary>
        [Required]
        [Column("RENTABILIDADE")]
        public double Rentabilidade{ get; set; }

        [Required]
        [Column("RENTABILIDADE_ATACADO")]
        public double RentabilidadeAtacado{ get; set; }

        [Column("ICMS_CUSTO_REPOSICAO")]
        public double? IcmsCustoReposicao{ get; set; }

        [Column("PEDE_CODTRIBUTACAO")]
        public char? PedeCodtributacao{ get; set; }

        [Required]
        [Column("VALOR_MEIO_TURNO")]
        public double ValorMeioTurno{ get; set; }

        /// <summary>
        /// TipoContato and SubTipoContato are long?, while FormaContato and OrigemTrafego are int?.
        /// The EPECAS and LINXIO groups repeat that split. The FULFILL group uses int? for all its
        /// contact fields, so copying a long? contact value into it needs an explicit narrowing
        /// cast that can overflow beyond the Int32 range.
        /// </summary>
        [Column("TIPO_CONTATO")]
        public long? TipoContato{ get; set; }

        [Column("SUB_TIPO_CONTATO")]
        public long? SubTipoContato{ get; set; }

        [Column("ORIGEM_TRAFEGO")]
        public int? OrigemTrafego{ get; set; }

        [Column("FORMA_CONTATO")]
        public int? FormaContato{ get; set; }

        /// <summary>
        /// PctPolitica1 to PctPolitica4 pair by number with DesPolitica1 to DesPolitica4 and with
        /// PctPolitica1Gar to PctPolitica4Gar. Every one is independently nullable, so a percentage
        /// can be set without its text and the reverse.
        /// </summary>
        [Column("PCT_POLITICA_1")]
        public double? PctPolitica1{ get; set; }

        [Column("PCT_POLITICA_2")]
        public double? PctPolitica2{ get; set; }

        [Column("PCT_POLITICA_3")]
        public double? PctPolitica3{ get; set; }

        [Column("PCT_POLITICA_4")]
        public double? PctPolitica4{ get; set; }

        [Column("HIFEN_CODIGO_BARRAS")]
        public char? HifenCodigoBarras{ get; set; }

        [Column("PARA_BASE_ICMS_RETIDO")]
        public char? ParaBaseIcmsRetido{ get; set; }

        [Column("CATEGORIA_PECAS_ST")]
        public int? CategoriaPecasSt{ get; set; }

        [Column("CONTROLE_RECEBIMENTO_COMPRA")]
        public char? ControleRecebimentoCompra{ get; set; }

        [Column("VLR_TOLERANCIA_COMPRA")]
        public double? VlrToleranciaCompra{ get; set; }

        [Column("VALORIZACAO_PEDIDO")]
        public char? ValorizacaoPedido{ get; set; }

        [Column("INFORMAR_MOTIVO_NFENTRADA")]
        public char? InformarMotivoNfentrada{ get; set; }

        [Column("MOSTRAR_PERCENTUAL_DESCONTO")]
        public char? MostrarPercentualDesconto{ get; set; }

        [Column("TIPO_VISUALIZACAO_DESCONTO")]
        public char? TipoVisualizacaoDesconto{ get; set; }

        [Column("ZEROS_ESQUERDA")]
        public char? ZerosEsquerda{ get; set; }

        [Column("TIPO_AVISO_RECEBIMENTO")]
        public char? TipoAvisoRecebimento{ get; set; }

        [Column("COMPROMETE_ITEM_PENDENTE")]
        public char? ComprometeItemPendente{ get; set; }

        [Column("VALIDA_FORNECEDOR_PEDIDO")]
        public char? ValidaFornecedorPedido{ get; set; }

        [Column("DIAS_VALIDADE_ATENDIMENTO")]
        public int? DiasValidadeAtendimento{ get; set; }

        [Column("BLOQUEAR_TELA_ATENDIMENTO")]
        public char? BloquearTelaAtendimento{ get; set; }

        /// <summary>
        /// Capped at 100 characters, far wider than the three-character TipoTransacao fields. The
        /// limit applies to the whole string, and the class does not split it into parts.
        /// </summary>
        [MaxLength(100)]
        [Column("TRANSACOES_NAO_MOVIMENTA")]
        public String TransacoesNaoMovimenta{ get; set; }

        [Column("USA_POLITICA_PADRAO")]
        public char? UsaPoliticaPadrao{ get; set; }

        [Column("CONSISTE_DESC_LOTE")]
        public char? ConsisteDescLote{ get; set; }

        [Column("OBRIGAR_ANO_KIT")]
        public char? ObrigarAnoKit{ get; set; }

        [Column("OBRIGAR_NFORIGEM")]
        public char? ObrigarNforigem{ get; set; }

        [Column("CLIENTE_VENDA_PERDIDA")]
        public int? ClienteVendaPerdida{ get; set; }

        /// <summary>
        /// Each of the four DesPolitica strings is capped at 100 characters on its own and may be
        /// null or empty.
        /// </summary>
        [MaxLength(100)]
        [Column("DES_POLITICA_1")]
        public String DesPolitica1{ get; set; }

        [MaxLength(100)]
        [Column("DES_POLITICA_2")]
        public String DesPolitica2{ get; set; }

        [MaxLength(100)]
        [Column("DES_POLITICA_3")]
        public String DesPolitica3{ get; set; }

        [MaxLength(100)]
        [Column("DES_POLITICA_4")]
        public String DesPolitica4{ get; set; }

        /// <summary>
        /// One of the few non-nullable flags besides VendaPerdida and Agrupamento. As with those,
        /// Required cannot detect an unassigned '\0'.
        /// </summary>
        [Required]
        [Column("BLOQUEAR_CLIENTE_SEM_CREDITO")]
        public char BloquearClienteSemCredito{ get; set; }

        [Required]
        [Column("CONSIDERAR_FRETE_DEST_RENT")]
        public char ConsiderarFreteDestRent{ get; set; }

        [Column("DESPESA_ENTRADA_PECAS_VEI")]
        public int? DespesaEntradaPecasVei{ get; set; }

        [Column("REGISTRAR_VP_REMOVER_ITEM")]
        public char? RegistrarVpRemoverItem{ get; set; }

        [Column("REGISTRAR_VENDA_PERDIDA_AUTO")]
        public char? RegistrarVendaPerdidaAuto{ get; set; }

        [Column("MOTIVO_INDISPONIVEL")]
        public int? MotivoIndisponivel{ get; set; }

        [Column("MOTIVO_PRECO_ELEVADO")]
        public int? MotivoPrecoElevado{ get; set; }

        /// <summary>
        /// The default location is spread over five properties of mixed types. LocacaoZonaDefault
        /// and LocacaoPrateleiraDefault are strings capped at 2 and 3 characters, and the rest are
        /// nullable ints. Each is validated alone, so a partly filled default validates just like a
        /// complete one.
        /// </summary>
        [MaxLength(2)]
        [Column("LOCACAO_ZONA_DEFAULT")]
        public String LocacaoZonaDefault{ get; set; }

        [Column("LOCACAO_RUA_DEFAULT")]
        public int? LocacaoRuaDefault{ get; set; }

        [Column("LOCACAO_ESTANTE_DEFAULT")]
        public int? LocacaoEstanteDefault{ get; set; }

        [MaxLength(3)]
        [Column("LOCACAO_PRATELEIRA_DEFAULT")]
        public String LocacaoPrateleiraDefault{ get; set; }

        [Column("LOCACAO_NUMERO_DEFAULT")]
        public int? LocacaoNumeroDefault{ get; set; }

        [Column("MOSTRAR_OBJETIVO_VENDA")]
        public char? MostrarObjetivoVenda{ get; set; }

        [Column("EXIBIR_VEICULOS")]
        public char? ExibirVeiculos{ get; set; }

        [Column("REQUISITAR_MOTIVO")]
        public char? RequisitarMotivo{ get; set; }

        [Column("CALCULO_RENTABILIDADE")]
        public char? CalculoRentabilidade{ get; set; }

        [Column("MOSTRAR_STATUS_DEMANDA")]
        public char? MostrarStatusDemanda{ get; set; }

        [Column("CONSISTIR_REVENDA_TRANSF")]
        public char? ConsistirRevendaTransf{ get; set; }

        [Column("USA_PRECO_MARKUP")]
        public char? UsaPrecoMarkup{ get; set; }

        /// <summary>
        /// The Column string, not the property name, decides which column is read and written.
        /// Renaming the property leaves the mapping unchanged, while editing this string remaps it,
        /// spelling included. The text is capped at 300 characters.
        /// </summary>
        [MaxLength(300)]
        [Column("DEPTOS_USAM_PRECO_MARCKUP")]
        public String DeptosUsamPrecoMarckup{ get; set; }

        [Column("COMPROMETIMENTO_AUTOMATICO")]
        public char? ComprometimentoAutomatico{ get; set; }

        [Column("DIAS_VALIDADE_ORCAMENTO")]
        public int? DiasValidadeOrcamento{ get; set; }

        [Column("OBRIGA_CNPJCPF")]
        public char? ObrigaCnpjcpf{ get; set; }

        [Column("VERIFICA_CREDITO_ENCERRAMENTO")]
        public char? VerificaCreditoEncerramento{ get; set; }

        [Column("INTERVALO_IMPRESSAO")]
        public int? IntervaloImpressao{ get; set; }

        [Column("PRECO_PUBLICO_ATUAL")]
        public int? PrecoPublicoAtual{ get; set; }

        [Column("PRECO_GARANTIA")]
        public int? PrecoGarantia{ get; set; }

        [Column("PRECO_ALTERNATIVO")]
        public int? PrecoAlternativo{ get; set; }

        [Column("PRECO_A_VISTA")]
        public int? PrecoAVista{ get; set; }

        /// <summary>
        /// The four Gar percentages mirror PctPolitica1 to PctPolitica4 in type and nullability.
        /// They are separate columns, so setting one group does not fill the other.
        /// </summary>
        [Column("PCT_POLITICA1_GAR")]
        public double? PctPolitica1Gar{ get; set; }

        [Column("PCT_POLITICA2_GAR")]
        public double? PctPolitica2Gar{ get; set; }

        [Column("PCT_POLITICA3_GAR")]
        public double? PctPolitica3Gar{ get; set; }

        [Column("PCT_POLITICA4_GAR")]
        public double? PctPolitica4Gar{ get; set; }

        [Column("TIPO_RENTABILIDADE")]
        public char? TipoRentabilidade{ get; set; }

        [Column("PCT_RENTABILIDADE_GERAL")]
        public double? PctRentabilidadeGeral{ get; set; }

        [Column("TRANSF_SOMENTE_IMPORTACAO")]
        public char? TransfSomenteImportacao{ get; set; }

        [Column("BLOQ_ITENS_CANCELADOS_PEDIDO")]
        public char? BloqItensCanceladosPedido{ get; set; }

        /// <summary>
        /// Nullable decimal, so it keeps exact base-10 precision and can be absent. The other
        /// decimal members are ValPeca1, ValPeca3, the three VolumeCliente values and ValorPedidos.
        /// </summary>
        [Column("FATOR_REGIONALIZACAO")]
        public decimal? FatorRegionalizacao{ get; set; }

        [Column("VISUALIZA_ORDCOMP_ITEMORDCOMP")]
        public char? VisualizaOrdcompItemordcomp{ get; set; }

        [Column("INFORMAR_MOTIVO_PEDIDO")]
        public char? InformarMotivoPedido{ get; set; }

        [Column("COD_ORC_ESPECIAL")]
        public int? CodOrcEspecial{ get; set; }

        [Column("OBRIGAR_NCM")]
        public char? ObrigarNcm{ get; set; }

        [Column("AUTORIZA_TODA_COND_PAGTO")]
        public char? AutorizaTodaCondPagto{ get; set; }

        [Column("APROVAR_DESCONTO_VENDA_PRAZO")]
        public char? AprovarDescontoVendaPrazo{ get; set; }

        [Column("CALCULA_IPI_VALORIZACAO")]
        public char? CalculaIpiValorizacao{ get; set; }

        [Column("REMOVE_TODA_COND_PAGTO")]
        public char? RemoveTodaCondPagto{ get; set; }

        [Column("TROCA_PONTOVIRGULA_BARRA")]
        public char? TrocaPontovirgulaBarra{ get; set; }

        [Column("OBRIGA_IMP_NOTA_TRANS")]
        public char? ObrigaImpNotaTrans{ get; set; }

        [Column("VERIFICAR_COMPRAS_PENDENTES")]
        public char? VerificarComprasPendentes{ get; set; }

        [Column("CONTROLA_ESTOQUE_BOUTIQUE")]
        public char? ControlaEstoqueBoutique{ get; set; }

        [Column("CONSIDERA_ICMS_ST_XML")]
        public char? ConsideraIcmsStXml{ get; set; }

        [Column("IMPRIME_LOCACAO")]
        public char? ImprimeLocacao{ get; set; }

        [Column("COND_PAGTO_ICMS_ST")]
        public int? CondPagtoIcmsSt{ get; set; }

        [Column("DIAS_COND_PAGTO_ICMS_ST")]
        public int? DiasCondPagtoIcmsSt{ get; set; }

        [Column("REPOSICAO_MARCA_GRUPO")]
        public char? ReposicaoMarcaGrupo{ get; set; }

        /// <summary>
        /// Like the other optional transaction-type strings, it has MaxLength(3) without Required.
        /// Null or "" validate, and only a length above three, such as "ABCD", fails.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_BOUTIQUE")]
        public String TipoTransacaoBoutique{ get; set; }

        [Column("BLOQUEAR_DTA_ENTRADA")]
        public char? BloquearDtaEntrada{ get; set; }

        [Column("ACERTA_ESTOQUE_MES_ATUAL")]
        public char? AcertaEstoqueMesAtual{ get; set; }

        [Column("BLOQ_ENT_S_ICMS_OU_ICMSRETIDO")]
        public char? BloqEntSIcmsOuIcmsretido{ get; set; }

        /// <summary>
        /// The property and column names differ here: the value maps to
        /// DIFERENCA_INFORMADO_CALCULADO. Raw SQL or column-based lookups must use that column
        /// name, not one derived from the property.
        /// </summary>
        [Column("DIFERENCA_INFORMADO_CALCULADO")]
        public char? TratarDiferencaValorNF{ get; set; }

        [Column("BLOQ_SIMUL_DESCONTO_ACIMA")]
        public char? BloqSimulDescontoAcima{ get; set; }

        [Column("DEPTO_NF_ENTRADA_TRANSF")]
        public int? DeptoNfEntradaTransf{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ENTR_TRANSF")]
        public String TipoTransacaoEntrTransf{ get; set; }

        [Column("BLOQUEAR_NF_ENTRADA_TRANSF")]
        public char? BloquearNfEntradaTransf{ get; set; }

        [Column("CONSIDERAR_FRETE_EMIT_RENT")]
        public char? ConsiderarFreteEmitRent{ get; set; }

        [Column("GRAVAR_VAL_ADIC_AUT_CONDPAGTO")]
        public char? GravarValAdicAutCondpagto{ get; set; }

        [Column("PCT_RENTAB_GERAL_ATACADO")]
        public double? PctRentabGeralAtacado{ get; set; }

        [Column("USA_PRECO_MARKUP_ETKA")]
        public char? UsaPrecoMarkupEtka{ get; set; }

        [Column("BLOQ_ITENS_CANCELADOS_VENDA")]
        public char? BloqItensCanceladosVenda{ get; set; }

        [Column("OBRIGAR_MOTIVO_PROVIDENCIA")]
        public char? ObrigarMotivoProvidencia{ get; set; }

        /// <summary>
        /// The only date member in the class. Null means no date is stored, and no validation
        /// attribute constrains the DateTime, so any value passes.
        /// </summary>
        [Column("DATA_ENCERRAMENTO")]
        public DateTime? DataEncerramento{ get; set; }

        [Column("POLITICA_PRECO_ETKA")]
        public char? PoliticaPrecoEtka{ get; set; }

        [Column("BLOQUEAR_CLIENTE_CAD_APROVADO")]
        public char? BloquearClienteCadAprovado{ get; set; }

        [Column("BUSCA_PEDIDO_REVENDA_LOGADA")]
        public char? BuscaPedidoRevendaLogada{ get; set; }

        [Column("OPCAO_ATUALIZA_NOTAS_NFENTRADA")]
        public char? OpcaoAtualizaNotasNfentrada{ get; set; }

        /// <summary>
        /// Three nullable decimals numbered 1 to 3. No attribute orders them, so 500, 200, 900
        /// validates as readily as an ascending set.
        /// </summary>
        [Column("VOLUME_CLIENTE_1_VEP")]
        public decimal? VolumeCliente1Vep{ get; set; }

        [Column("VOLUME_CLIENTE_2_VEP")]
        public decimal? VolumeCliente2Vep{ get; set; }

        [Column("VOLUME_CLIENTE_3_VEP")]
        public decimal? VolumeCliente3Vep{ get; set; }

        [Column("ATUALIZA_FCI")]
        public char? AtualizaFci{ get; set; }

        [Column("DEPARTAMENTO_ATACADO")]
        public int? DepartamentoAtacado{ get; set; }

        [Column("DEPARTAMENTO_VAREJO")]
        public int? DepartamentoVarejo{ get; set; }

        [Column("CALCULO_ESTOQUE_MAXIMO")]
        public char? CalculoEstoqueMaximo{ get; set; }

        [Column("BLOQ_ATEND_OUTRO_USUARIO_PEC")]
        public char? BloqAtendOutroUsuarioPec{ get; set; }

        [Column("MOTIVO_ENCERRA_ATENDIMENTO")]
        public int? MotivoEncerraAtendimento{ get; set; }

        [Column("NRO_DIAS_PEDIDO")]
        public int? NroDiasPedido{ get; set; }

        [Column("VALOR_PEDIDOS")]
        public decimal? ValorPedidos{ get; set; }

        [Column("COD_OBS_ORDEM")]
        public int? CodObsOrdem{ get; set; }

        [Column("CONSISTIR_DIGIT_INVENTARIO")]
        public char? ConsistirDigitInventario{ get; set; }

        [Column("BLOQ_ATEND_VENCIDO_CLIENTE")]
        public char? BloqAtendVencidoCliente{ get; set; }

        [Column("NAO_IMPRIMIR_DESC_NF_PROMO")]
        public char? NaoImprimirDescNfPromo{ get; set; }

        [Column("NOTIFICACAO_SEM_PEDIDO")]
        public char? NotificacaoSemPedido{ get; set; }

        [Column("USUARIO_NOTIFICACAO_SEM_PEDIDO")]
        public int? UsuarioNotificacaoSemPedido{ get; set; }

        [Column("BLOQ_CLIENTE_TRANSF")]
        public char? BloqClienteTransf{ get; set; }

        [Column("MOSTRA_DEMANDA_OUTRAS_FILIAIS")]
        public char? MostraDemandaOutrasFiliais{ get; set; }

        /// <summary>
        /// The EPECAS group repeats the base contact fields with the same types. TipoContatoEpecas
        /// and SubTipoContatoEpecas are long?, and FormaContatoEpecas, OrigemTrafegoEpecas and
        /// VendedorEpecas are int?.
        /// </summary>
        [Column("TIPO_CONTATO_EPECAS")]
        public long? TipoContatoEpecas{ get; set; }

        [Column("SUB_TIPO_CONTATO_EPECAS")]
        public long? SubTipoContatoEpecas{ get; set; }

        [Column("FORMA_CONTATO_EPECAS")]
        public int? FormaContatoEpecas{ get; set; }

        [Column("ORIGEM_TRAFEGO_EPECAS")]
        public int? OrigemTrafegoEpecas{ get; set; }

        [Column("VENDEDOR_EPECAS")]
        public int? VendedorEpecas{ get; set; }

        /// <summary>
        /// One of the few strings capped at 100 characters that is not a DesPolitica text. Null
        /// passes.
        /// </summary>
        [MaxLength(100)]
        [Column("FONTEFORNEC_PAGTO_ICMS_ST")]
        public String FontefornecPagtoIcmsSt{ get; set; }

        [Column("ROMANEIO_SEPARACAO")]
        public char? RomaneioSeparacao{ get; set; }

        [Column("PRAZO_DEVOLUCAO_PECAS")]
        public int? PrazoDevolucaoPecas{ get; set; }

        [Column("CALC_CUSTO_FINANC")]
        public char? CalcCustoFinanc{ get; set; }

        [Column("ATUALIZAR_CEST_PECASVEIC")]
        public char? AtualizarCestPecasveic{ get; set; }

        [Column("SUBSTITUIR_ITENS_XML")]
        public char? SubstituirItensXml{ get; set; }

        [Column("BLOQUEAR_DTA_DOCUMENTO")]
        public char? BloquearDtaDocumento{ get; set; }

        [Column("BAIXAR_PEDIDO_TRANSFERENCIA")]
        public char? BaixarPedidoTransferencia{ get; set; }

        [Column("CONSIDERAR_ICMS_RENT")]
        public char? ConsiderarIcmsRent{ get; set; }

        /// <summary>
        /// The LINXIO group follows the same long?/int? split as the EPECAS group, with
        /// CondicaoPgtoLinxio added further down as another int?.
        /// </summary>
        [Column("TIPO_CONTATO_LINXIO")]
        public long? TipoContatoLinxio{ get; set; }

        [Column("SUB_TIPO_CONTATO_LINXIO")]
        public long? SubTipoContatoLinxio{ get; set; }

        [Column("FORMA_CONTATO_LINXIO")]
        public int? FormaContatoLinxio{ get; set; }

        [Column("ORIGEM_TRAFEGO_LINXIO")]
        public int? OrigemTrafegoLinxio{ get; set; }

        [Column("VENDEDOR_LINXIO")]
        public int? VendedorLinxio{ get; set; }

        [Column("FREQMIN_VENDA_PERDIDA_TOY")]
        public int? FreqminVendaPerdidaToy{ get; set; }

        [Column("CATEGORIA_FORNEC_MONTADORA_TOY")]
        public int? CategoriaFornecMontadoraToy{ get; set; }

        [Column("CONDICAO_PGTO_LINXIO")]
        public int? CondicaoPgtoLinxio{ get; set; }

        [Column("BLOQ_CONDICAO_PAGAMENTO_ICMSST")]
        public char? BloqCondicaoPagamentoIcmsst{ get; set; }

        [Column("CONSIDERAR_PISCOFINS_XML")]
        public char? ConsiderarPiscofinsXml{ get; set; }

        [Column("UTILIZA_POLT_DEPTO_ABC")]
        public char? UtilizaPoltDeptoAbc{ get; set; }

        [Column("DIASFAT_RECON")]
        public int? DiasfatRecon{ get; set; }

        [Column("DIASAVISO_RECON")]
        public int? DiasavisoRecon{ get; set; }

        /// <summary>
        /// DiasfatRecon maps DIASFAT_RECON, while DiasFatRecon2 maps DIAS_FAT_RECON, so they are
        /// two distinct columns. The 2 suffix exists only in the property name. Swapping the two
        /// Column strings would silently exchange their data.
        /// </summary>
        [Column("DIAS_FAT_RECON")]
        public int? DiasFatRecon2{ get; set; }

        [Column("DIAS_ALERTA_RECON")]
        public int? DiasAlertaRecon{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_SIMULACAO")]
        public String TipoTransacaoSimulacao{ get; set; }

        /// <summary>
        /// VlrToleranciaCompra and PercToleranciaCompra are separate nullable doubles. Both can be
        /// set at once, and nothing in the class chooses between them.
        /// </summary>
        [Column("PERC_TOLERANCIA_COMPRA")]
        public double? PercToleranciaCompra{ get; set; }

        [Column("CONSIDERA_QTDES_BAIXADAS")]
        public char? ConsideraQtdesBaixadas{ get; set; }

        /// <summary>
        /// Seven nullable doubles with the suffixes N, A, B, C, D1, D2 and D3. None has a Range
        /// attribute, so negative values or values above 100 pass validation.
        /// </summary>
        [Column("PER_RENTCLASS_N")]
        public double? PerRentclassN{ get; set; }

        [Column("PER_RENTCLASS_A")]
        public double? PerRentclassA{ get; set; }

        [Column("PER_RENTCLASS_B")]
        public double? PerRentclassB{ get; set; }

        [Column("PER_RENTCLASS_C")]
        public double? PerRentclassC{ get; set; }

        [Column("PER_RENTCLASS_D1")]
        public double? PerRentclassD1{ get; set; }

        [Column("PER_RENTCLASS_D2")]
        public double? PerRentclassD2{ get; set; }

        [Column("PER_RENTCLASS_D3")]
        public double? PerRentclassD3{ get; set; }

        /// <summary>
        /// Pairs by suffix with PerRentclassD1 and PerRentclassD2 above. The two are still
        /// independent nullable ints with no shared constraint.
        /// </summary>
        [Column("QTD_MESESTOQUEMAX_D1")]
        public int? QtdMesestoquemaxD1{ get; set; }

        [Column("QTD_MESESTOQUEMAX_D2")]
        public int? QtdMesestoquemaxD2{ get; set; }

        [Column("MOSTRAR_MESCLAR_ATENDIMENTO")]
        public char? MostrarMesclarAtendimento{ get; set; }

        /// <summary>
        /// Capped at 800 characters, and null is allowed since it is not Required.
        /// </summary>
        [MaxLength(800)]
        [Column("PAR_COMLINK")]
        public String ParComlink{ get; set; }

        [Column("NOVOCALC_RENTABILIDADE")]
        public char? NovocalcRentabilidade{ get; set; }

        [Column("SOMAR_IPI_VALORVENDA")]
        public char? SomarIpiValorvenda{ get; set; }

        [Column("SOMAR_ICMS")]
        public char? SomarIcms{ get; set; }

        [Column("SOMAR_ICMS_PARTDESTREM")]
        public char? SomarIcmsPartdestrem{ get; set; }

        [Column("SOMAR_ICMS_DIFAL_ICMSSUB")]
        public char? SomarIcmsDifalIcmssub{ get; set; }

        [Column("SOMAR_PIS_COFINSOUT")]
        public char? SomarPisCofinsout{ get; set; }

        /// <summary>
        /// The largest cap in the class. MaxLength counts .NET string length in UTF-16 code units,
        /// so 4000 limits characters as C# counts them.
        /// </summary>
        [MaxLength(4000)]
        [Column("PARAMETROS_PECAS_DMS")]
        public String ParametrosPecasDms{ get; set; }

        [Column("LIMITE_CREDITO_COND_PAG")]
        public char? LimiteCreditoCondPag{ get; set; }

        [Column("VERIFICAR_DUP_VENCIDA_FINAL")]
        public char? VerificarDupVencidaFinal{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_ECOMMERCE")]
        public String TipoTransacaoEcommerce{ get; set; }

        [Column("NAO_IMPORTAR_XML_SEM_PEDIDO")]
        public char? NaoImportarXmlSemPedido{ get; set; }

        [Column("UTILIZA_POLITICA_ORIGEM_PC_IT")]
        public char? UtilizaPoliticaOrigemPcIt{ get; set; }

        [Column("PER_ORIGEM_NACIONAL_PC_IT")]
        public double? PerOrigemNacionalPcIt{ get; set; }

        [Column("PER_ORIGEM_IMPORTADO_PC_IT")]
        public double? PerOrigemImportadoPcIt{ get; set; }

        [Column("UTILIZA_PERDDESCCOND_GRPDEPTO")]
        public char? UtilizaPerddesccondGrpdepto{ get; set; }

        [Column("PERC_DESAFIO_ACESSORIOS_TOY")]
        public double? PercDesafioAcessoriosToy{ get; set; }

        [Column("BLOQ_ITENS_INVENTARIADOS")]
        public char? BloqItensInventariados{ get; set; }

        [Column("INSERIR_ITENS_INTEGRA_ECOMM")]
        public char? InserirItensIntegraEcomm{ get; set; }

        /// <summary>
        /// ScaNumInicial and ScaNumFinal are independent nullable ints. No attribute requires the
        /// first to be no greater than the second, so 50 and 10 validate.
        /// </summary>
        [Column("SCA_NUM_INICIAL")]
        public int? ScaNumInicial{ get; set; }

        [Column("SCA_NUM_FINAL")]
        public int? ScaNumFinal{ get; set; }

        [Column("USA_PRECONTABIL")]
        public char? UsaPrecontabil{ get; set; }

        /// <summary>
        /// DebPrecontabil and CrePrecontabil are both capped at 15 characters and both optional.
        /// Either one may be set without the other.
        /// </summary>
        [MaxLength(15)]
        [Column("DEB_PRECONTABIL")]
        public String DebPrecontabil{ get; set; }

        [MaxLength(15)]
        [Column("CRE_PRECONTABIL")]
        public String CrePrecontabil{ get; set; }

        [Column("VALIDA_NCM_IMPORTA_XML")]
        public char? ValidaNcmImportaXml{ get; set; }

        [Column("EXIBIR_NOVO_LAYOUT_ROM_SEP_PEC")]
        public char? ExibirNovoLayoutRomSepPec{ get; set; }

        [Column("PECA_MAIS_DE_UMA_TRIBUTACAO")]
        public char? PecaMaisDeUmaTributacao{ get; set; }

        [Column("OCULTAR_COD_PECAS_EXP_ITENS")]
        public char? OcultarCodPecasExpItens{ get; set; }

        [Column("BLOQUEAR_ADD_QTDE_EXP_ITENS")]
        public char? BloquearAddQtdeExpItens{ get; set; }

        /// <summary>
        /// Capped at 100 characters rather than 3 like the single transaction-type fields. The same
        /// applies to ScaTipoTransacaoRecompra below.
        /// </summary>
        [MaxLength(100)]
        [Column("SCA_TIPO_TRANSACAO_INVENTARIO")]
        public String ScaTipoTransacaoInventario{ get; set; }

        [MaxLength(100)]
        [Column("SCA_TIPO_TRANSACAO_RECOMPRA")]
        public String ScaTipoTransacaoRecompra{ get; set; }

        /// <summary>
        /// These three properties begin with Usa, while their columns begin with CON_. Only the
        /// Column strings decide the mapping, so searching the schema by property name will not
        /// find them.
        /// </summary>
        [Column("CON_ICMS_RET_REC_ULT_AQUISICAO")]
        public char? UsaICMSRetRecUltAquisicao{ get; set; }

        [Column("CON_FRET_POR_FOR_ULT_AQUISICAO")]
        public char? UsaFretForaUltAquisicao{ get; set; }

        [Column("CON_TEL_CON_VAL_ULT_AQUISICAO")]
        public char? UsaTelaConsultaValUltAquisicao{ get; set; }

        [Column("GERAR_CONTATO_SEM_ESTOQUE")]
        public char? GerarContatoSemEstoque{ get; set; }

        [Column("CANCEL_NF_RET_PECAS_E_CONTATO")]
        public char? CancelNFRetPecasEContato{ get; set; }

        /// <summary>
        /// Unlike the char flags, this one is a string. Required rejects null, empty and
        /// whitespace-only text, and MaxLength(1) rejects two or more characters. Only a single
        /// non-blank character such as "X" validates.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [Column("UTILIZA_FULFILLMENT")]
        public String UtilizaFulfillment{ get; set; }

        /// <summary>
        /// Every FULFILL contact field, including the type and sub-type, is int? here, unlike the
        /// long? type fields of the base, EPECAS and LINXIO groups.
        /// </summary>
        [Column("TIPO_CONTATO_FULFILL")]
        public int? TipoContatoFulfill{ get; set; }

        [Column("SUB_TIPO_CONTATO_FULFILL")]
        public int? SubTipoContatoFulfill{ get; set; }

        [Column("FORMA_CONTATO_FULFILL")]
        public int? FormaContatoFulfill{ get; set; }

        [Column("ORIGEM_TRAFEGO_FULFILL")]
        public int? OrigemTrafegoFulfill{ get; set; }

        [Column("VENDEDOR_FULFILL")]
        public int? VendedorFulfill{ get; set; }

        /// <summary>
        /// Four three-character transaction codes for the FULFILL group. None is Required, so null
        /// and "" pass and only a length above three fails.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_REMFULFILL")]
        public String TipoTransacaoRemfulfill{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_RETFULFILL")]
        public String TipoTransacaoRetfulfill{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_NFFULFILL")]
        public String TipoTransacaoNffulfill{ get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_DEVFULFILL")]
        public String TipoTransacaoDevfulfill{ get; set; }

        [Column("CODFISCAL_OPER_FILFULL")]
        public int? CodFiscalOperFilfull{ get; set; }

        [Column("TRIBUTA_FULFILL")]
        public int? TributaFulfill{ get; set; }

        [Column("CONDICAO_PGTO_FULFILL")]
        public int? CondicaoPgtoFulfill{ get; set; }

        [Column("CAT_COM_INSC_ESTADUAL_FULFILL")]
        public int? CatComInscEstadualFulfill{ get; set; }

        [Column("CAT_SEM_INSC_ESTADUAL_FULFILL")]
        public int? CatSemInscEstadualFulfill{ get; set; }

        /// <summary>
        /// No length or format attribute applies, so any string, including null or text with no
        /// address shape, passes validation.
        /// </summary>
        [Column("EMAIL_CLIENTE_FULFILL")]
        public String EmailClienteFulfill{ get; set; }

        [Column("CONDICAO_PGTO_VENDA_FULFILL")]
        public int? CondicaoPgtoVendaFulfill{ get; set; }

        [Column("CONDICAO_PGTO_DEVOL_FULFILL")]
        public int? CondicaoPgtoDevolFulfill{ get; set; }

        /// <summary>
        /// This flag is a string rather than a char?, so comparisons must use string equality and
        /// may meet values longer than one character, since no MaxLength applies.
        /// </summary>
        [Column("NAO_ATU_GTIN_VIA_XML")]
        public String NaoAtualizaGTINViaXML{ get; set; }

        /// <summary>
        /// The last three properties are named differently from their SIMPL_ENT_NF_PEC columns.
        /// Each is a nullable int, and the Column attribute governs the mapping.
        /// </summary>
        [Column("SIMPL_ENT_NF_PEC_COND_PRAZO")]
        public int? EntNfSimplCondPrazo{ get; set; }

        [Column("SIMPL_ENT_NF_PEC_COND_AVISTA")]
        public int? EntNfSimplCondAVista{ get; set; }

        [Column("SIMPL_ENT_NF_PEC_CATEGORIA")]
        public int? EntNfSimplCategoriaCli{ get; set; }
    }
}

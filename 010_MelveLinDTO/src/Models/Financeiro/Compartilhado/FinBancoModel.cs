/*
 * Holds one bank account record for the financial module, extending FinBancoIdentificadorModel
 * with many column-mapped fields. Each property is tied to a table column by its Column attribute.
 * The Required, Range and MaxLength attributes state the limits, but nothing here checks them on
 * assignment, so a value is only rejected when DataAnnotations validation runs over the object.
 * Nullable types mark columns that may hold no value. Non-nullable int and char fields always
 * carry one, falling back to 0 or '\0' when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class FinBancoModel : FinBancoIdentificadorModel
    {
        /// <summary>
        /// Range is inclusive and rejects negatives: 0 and 9999 pass, while 10000 or -1 fail.
        /// Required can never fail on an int, since a value type is never null, so Range is the
        /// real check.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("NRO_BANCO")]
        public int NroBanco { get; set; }

        /// <summary>
        /// Same pattern with six digits: 999999 passes and 1000000 fails. An unset Agencia is 0,
        /// which also passes.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("AGENCIA")]
        public int Agencia { get; set; }

        /// <summary>
        /// On a string, Required rejects null, empty and whitespace-only text. MaxLength counts
        /// characters, so a 13-character account passes and 14 fails.
        /// </summary>
        [Required]
        [MaxLength(13)]
        [Column("CONTA")]
        public string Conta { get; set; }

        /// <summary>
        /// Required text, so an empty description fails validation; the 30-character cap matches
        /// DesAgencia.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("DES_BANCO")]
        public string DesBanco { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DES_AGENCIA")]
        public string DesAgencia { get; set; }


        /// <summary>
        /// long? rather than int, so codes above 2147483647 fit; null means no value.
        /// </summary>
        [Column("CONVENIO")]
        public long? Convenio { get; set; }

        /// <summary>
        /// Kept as text of at most 4 characters; MaxLength lets null pass, so leaving it unset is
        /// valid.
        /// </summary>
        [MaxLength(4)]
        [Column("ANO_CHEQUE")]
        public string AnoCheque { get; set; }

        [Column("NRO_BORDERO")]
        public int? NroBordero { get; set; }

        /// <summary>
        /// One-character column; char? allows no value, and no attribute limits which characters
        /// are accepted, here or in the other char? fields.
        /// </summary>
        [Column("PRAZO_COMPENSACAO")]
        public char? PrazoCompensacao { get; set; }


        [Column("NRO_SEQ_REMESSA")]
        public int? NroSeqRemessa { get; set; }


        [Column("NRO_SEQ_RETORNO")]
        public int? NroSeqRetorno { get; set; }


        /// <summary>
        /// Amounts and rates mapped as double are binary floating point, so 0.1 is held only
        /// approximately; the decimal? fields such as TaxaCobranca keep exact base-10 values.
        /// </summary>
        [Column("VAL_CQ_ESPECIAL")]
        public double? ValCqEspecial { get; set; }


        [Column("NOSSO_NUMERO")]
        public long? NossoNumero { get; set; }

        /// <summary>
        /// Required cannot fail on an int, so Range does the check: 0 to 999 inclusive, and an
        /// unset value of 0 is accepted.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("MODELO_CHEQUE")]
        public int ModeloCheque { get; set; }


        [Column("TAXA_ADMINISTRADORA")]
        public double? TaxaAdministradora { get; set; }


        [Column("CARTEIRA")]
        public int? Carteira { get; set; }


        [Column("DIGITO_BANCO")]
        public char? DigitoBanco { get; set; }


        [Column("DIGITO_AGENCIA")]
        public char? DigitoAgencia { get; set; }

        /// <summary>
        /// Unlike the single-char DigitoBanco and DigitoAgencia, this digit is text of up to 2
        /// characters, so "10" fits here but would not fit in a char?.
        /// </summary>
        [MaxLength(2)]
        [Column("DIGITO_CONTA")]
        public string DigitoConta { get; set; }


        [Column("CODIGO_CEDENTE")]
        public long? CodigoCedente { get; set; }

        [MaxLength(5)]
        [Column("TIPO_COBRANCA")]
        public string TipoCobranca { get; set; }


        [Column("JUROS")]
        public double? Juros { get; set; }


        [Column("EMISSAO")]
        public char? Emissao { get; set; }

        /// <summary>
        /// Free text of up to 595 characters; the same limit applies to InstrucaoProposta and
        /// LinkboletoInstrucao.
        /// </summary>
        [MaxLength(595)]
        [Column("INSTRUCAO")]
        public string Instrucao { get; set; }


        [Column("INSTRUCAO1")]
        public int? Instrucao1 { get; set; }


        [Column("INSTRUCAO2")]
        public int? Instrucao2 { get; set; }


        [Column("CONSIDERAR_VENDAS")]
        public char? ConsiderarVendas { get; set; }

        [MaxLength(15)]
        [Column("IDENTIFICACAO_PAGTO")]
        public string IdentificacaoPagto { get; set; }

        /// <summary>
        /// Text rather than a number, up to 16 characters, so leading zeros such as "0001" are kept
        /// as typed.
        /// </summary>
        [MaxLength(16)]
        [Column("CONVENIO_PAGTO")]
        public string ConvenioPagto { get; set; }


        [Column("REMESSA_PAGTO")]
        public int? RemessaPagto { get; set; }


        [Column("RETORNO_PAGTO")]
        public int? RetornoPagto { get; set; }


        [Column("CLIENTE")]
        public int? Cliente { get; set; }


        [Column("NRO_DIAS_VENCTO_VENDOR")]
        public int? NroDiasVenctoVendor { get; set; }


        [Column("ORIGEM")]
        public int? Origem { get; set; }


        [Column("CONVENIO_VENDOR")]
        public long? ConvenioVendor { get; set; }


        [Column("BANCO_CREDITO")]
        public int? BancoCredito { get; set; }


        /// <summary>
        /// A day count held as decimal?, so fractional values pass as far as this type and its
        /// attributes are concerned.
        /// </summary>
        [Column("NUMERO_DIAS_CARTAO")]
        public decimal? NumeroDiasCartao { get; set; }

        [MaxLength(15)]
        [Column("USO_BANCO")]
        public string UsoBanco { get; set; }

        [MaxLength(5)]
        [Column("CIP")]
        public string Cip { get; set; }

        [MaxLength(100)]
        [Column("LOCAL_PAGAMENTO")]
        public string LocalPagamento { get; set; }


        [Column("PRAZO_MAX_PAGTO_VEIC_GARANTIA")]
        public int? PrazoMaxPagtoVeicGarantia { get; set; }


        [Column("DIAS_VECTO_GARANTIA_APOS_VENDA")]
        public int? DiasVectoGarantiaAposVenda { get; set; }


        [Column("TAXA_COBRANCA")]
        public decimal? TaxaCobranca { get; set; }


        [Column("GARANTIA_BANCARIA")]
        public char? GarantiaBancaria { get; set; }

        [MaxLength(16)]
        [Column("CONVENIO_LIDER")]
        public string ConvenioLider { get; set; }

        /// <summary>
        /// Text counterpart of the numeric CodigoCedente, holding up to 20 characters, letters
        /// included.
        /// </summary>
        [MaxLength(20)]
        [Column("CODIGO_CEDENTE_ALFA")]
        public string CodigoCedenteAlfa { get; set; }


        [Column("INDICE")]
        public int? Indice { get; set; }


        [Column("ADMINISTRADORA")]
        public int? Administradora { get; set; }

        [MaxLength(15)]
        [Column("ESTABELECIMENTO")]
        public string Estabelecimento { get; set; }

        [MaxLength(2)]
        [Column("LAYOUT_PAGFOR")]
        public string LayoutPagfor { get; set; }

        [MaxLength(25)]
        [Column("CONTROLE_PARTICIPANTE")]
        public string ControleParticipante { get; set; }


        [Column("CONTADOR_PG_GRUPO")]
        public char? ContadorPgGrupo { get; set; }

        /// <summary>
        /// MaxLength(-1) means no upper bound, so a byte array of any length validates.
        /// </summary>
        [MaxLength(-1)]
        [Column("LOGO_BLOQUETO")]
        public byte[] LogoBloqueto { get; set; }


        [Column("CONTADOR_BL_GRUPO")]
        public char? ContadorBlGrupo { get; set; }


        [Column("IMPRIME_PERC_VALOR_JUROS")]
        public char? ImprimePercValorJuros { get; set; }


        [Column("CONVENIO_CUSTODIA")]
        public int? ConvenioCustodia { get; set; }


        [Column("REMESSA_CUSTODIA")]
        public int? RemessaCustodia { get; set; }


        [Column("BANCO_ATIVO")]
        public char? BancoAtivo { get; set; }

        [MaxLength(3)]
        [Column("CARTEIRA_VARIACAO")]
        public string CarteiraVariacao { get; set; }


        [Column("NUMERO_CONTRATO")]
        public int? NumeroContrato { get; set; }


        [Column("CARTEIRA_PROPOSTA")]
        public int? CarteiraProposta { get; set; }

        [MaxLength(595)]
        [Column("INSTRUCAO_PROPOSTA")]
        public string InstrucaoProposta { get; set; }

        /// <summary>
        /// Non-nullable char: an unset value is '\0', which Required accepts because a boxed char
        /// is never null, so callers must assign it explicitly.
        /// </summary>
        [Required]
        [Column("CONSIDERAR_BLOQUETO_PROPOSTA")]
        public char ConsiderarBloquetoProposta { get; set; }

        [MaxLength(500)]
        [Column("INSTRUCAO_PAGAMENTO")]
        public string InstrucaoPagamento { get; set; }

        [MaxLength(500)]
        [Column("INSTRUCAO_PAGAMENTO_PROPOSTA")]
        public string InstrucaoPagamentoProposta { get; set; }

        [MaxLength(5)]
        [Column("ESPECIE")]
        public string Especie { get; set; }

        [MaxLength(500)]
        [Column("INSTRUCAO_RECEBIMENTO_CHEQUE")]
        public string InstrucaoRecebimentoCheque { get; set; }


        [Column("REVENDA_INTEGRACAO")]
        public int? RevendaIntegracao { get; set; }

        [MaxLength(15)]
        [Column("CONTA_INTEGRACAO")]
        public string ContaIntegracao { get; set; }

        [MaxLength(3)]
        [Column("COD_FLASH")]
        public string CodFlash { get; set; }


        [Column("DTA_ENCERRAMENTO")]
        public DateTime? DtaEncerramento { get; set; }


        [Column("VENCIMENTO_FIXO")]
        public char? VencimentoFixo { get; set; }

        /// <summary>
        /// The largest text fields in the record, each capped at 4000 characters; 4001 fails
        /// MaxLength.
        /// </summary>
        [MaxLength(4000)]
        [Column("REGISTRO7")]
        public string Registro7 { get; set; }

        [MaxLength(4000)]
        [Column("REGISTRO8")]
        public string Registro8 { get; set; }


        [Column("LAYOUT")]
        public char? Layout { get; set; }


        [Column("DESTINO_BLOQUETO")]
        public char? DestinoBloqueto { get; set; }


        [Column("USAR_VALMULTA_DESCONTO")]
        public char? UsarValmultaDesconto { get; set; }

        [MaxLength(20)]
        [Column("IDENT_EMPRESA")]
        public string IdentEmpresa { get; set; }

        [MaxLength(2)]
        [Column("BANDEIRA_CARTAO")]
        public string BandeiraCartao { get; set; }


        [Column("NRO_DEVOLUCOES")]
        public int? NroDevolucoes { get; set; }


        [Column("BANCO_SERASA")]
        public char? BancoSerasa { get; set; }


        [Column("INFORMACAO_REMESSA_PAGFOR")]
        public char? InformacaoRemessaPagfor { get; set; }


        [Column("NRO_DIAS_VENCTO_CNAB100")]
        public int? NroDiasVenctoCnab100 { get; set; }


        [Column("ORIGEM_CNAB100")]
        public int? OrigemCnab100 { get; set; }


        [Column("GRUPO_CNAB100")]
        public int? GrupoCnab100 { get; set; }


        [Column("TRANSACAO_CNAB100")]
        public int? TransacaoCnab100 { get; set; }


        [Column("LOCALIZACAO_CNAB100")]
        public int? LocalizacaoCnab100 { get; set; }

        [MaxLength(2)]
        [Column("MODALIDADE_CARTEIRA")]
        public string ModalidadeCarteira { get; set; }


        [Column("CALCULA_ATRASO")]
        public char? CalculaAtraso { get; set; }


        [Column("TIPO_ENTREGA")]
        public int? TipoEntrega { get; set; }


        [Column("MULTA_ATRASO_BLOQUETO")]
        public double? MultaAtrasoBloqueto { get; set; }

        /// <summary>
        /// Second required char, with the same '\0' default as ConsiderarBloquetoProposta passing
        /// Required.
        /// </summary>
        [Required]
        [Column("TIPO_CARTEIRA")]
        public char TipoCarteira { get; set; }


        [Column("MULTA_REMESSA")]
        public double? MultaRemessa { get; set; }


        [Column("JUROS_REMESSA")]
        public double? JurosRemessa { get; set; }


        [Column("VAL_MINIMO_J52")]
        public decimal? ValMinimoJ52 { get; set; }


        [Column("TAXA_ADMINISTRADORA_TR")]
        public double? TaxaAdministradoraTr { get; set; }

        [MaxLength(100)]
        [Column("OCORRENCIA_DEVOL_CARTEIRA")]
        public string OcorrenciaDevolCarteira { get; set; }


        [Column("USA_HUBBANCARIO_CP")]
        public char? UsaHubbancarioCp { get; set; }


        [Column("USA_HUBBANCARIO_CR")]
        public char? UsaHubbancarioCr { get; set; }


        [Column("CONCILIADORA_PRODUTO")]
        public int? ConciliadoraProduto { get; set; }


        [Column("CONCILIADORA_OPERADORA")]
        public int? ConciliadoraOperadora { get; set; }


        [Column("CONCILIADORA_MODALIDADE")]
        public int? ConciliadoraModalidade { get; set; }


        [Column("ORIGEM_PAGAMENTO")]
        public int? OrigemPagamento { get; set; }

        [MaxLength(100)]
        [Column("ITAU_CLIENT_ID")]
        public string ItauClientId { get; set; }

        /// <summary>
        /// Up to 300 characters; like the other Itau fields it is optional, since MaxLength lets
        /// null pass.
        /// </summary>
        [MaxLength(300)]
        [Column("ITAU_CLIENT_SECRET")]
        public string ItauClientSecret { get; set; }

        [MaxLength(100)]
        [Column("ITAU_CHAVE")]
        public string ItauChave { get; set; }


        [Column("USA_ITAU_ONLINE")]
        public char? UsaItauOnline { get; set; }

        [MaxLength(300)]
        [Column("ITAU_SCOPE")]
        public string ItauScope { get; set; }


        [Column("AREDONDAR_NA_PRIMEIRA_PARCELA")]
        public char? AredondarNaPrimeiraParcela { get; set; }


        [Column("NOSSONUMERO_17DIG_BB")]
        public char? Nossonumero17digBb { get; set; }


        [Column("CONTADOR_BL_GRUPO_EMPRESA")]
        public char? ContadorBlGrupoEmpresa { get; set; }


        [Column("TIPO_ARREDONDAMENTO")]
        public char? TipoArredondamento { get; set; }


        [Column("EQUALS_ADQUIRENTE")]
        public int? EqualsAdquirente { get; set; }


        [Column("EQUALS_BANDEIRA_CARTAO")]
        public int? EqualsBandeiraCartao { get; set; }

        [MaxLength(30)]
        [Column("LINKBOLETO_NOMEBANCO")]
        public string LinkboletoNomebanco { get; set; }

        [MaxLength(250)]
        [Column("LINKBOLETO_URLBANCO")]
        public string LinkboletoUrlbanco { get; set; }

        [MaxLength(595)]
        [Column("LINKBOLETO_INSTRUCAO")]
        public string LinkboletoInstrucao { get; set; }


        /// <summary>
        /// Five parallel one-character columns, suffixed Cr, Cp, Ct, Ch and Ad, each nullable and
        /// independent; nothing here ties their values together.
        /// </summary>
        [Column("BANCO_BLOQUEADO_CR")]
        public char? BancoBloqueadoCr { get; set; }


        [Column("BANCO_BLOQUEADO_CP")]
        public char? BancoBloqueadoCp { get; set; }


        [Column("BANCO_BLOQUEADO_CT")]
        public char? BancoBloqueadoCt { get; set; }


        [Column("BANCO_BLOQUEADO_CH")]
        public char? BancoBloqueadoCh { get; set; }


        [Column("BANCO_BLOQUEADO_AD")]
        public char? BancoBloqueadoAd { get; set; }


        /// <summary>
        /// Optional int like the other numeric codes; null and any int value pass, as no Range
        /// limits it.
        /// </summary>
        [Column("COD_FINANCEIRA")]
        public int? CodFinanceira { get; set; }
    }
}

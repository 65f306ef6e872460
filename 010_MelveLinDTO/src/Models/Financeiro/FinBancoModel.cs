/*
 * Describes one bank account record for the financial module as a flat set of properties on top of
 * FinBancoBaseModel. Each property is tied by a Column attribute to a column name, and many carry
 * DataAnnotations rules: Required, Range, MaxLength, RegularExpression and the custom StringRange.
 * The class has no behaviour of its own. A validator such as Validator.TryValidateObject reads
 * these attributes and reports the Portuguese error messages, and a mapper that honours
 * ColumnAttribute uses the names. Most flags are single characters, and a null nullable property
 * skips its pattern and length checks.
 */
using MelveLin.Utils.Attributes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// Only property declarations follow, so every rule lives in attributes and is enforced only
    /// when some caller runs DataAnnotations validation on an instance.
    /// </summary>
    public class FinBancoModel : FinBancoBaseModel
    {
        /// <summary>
        /// Range is inclusive on both ends, so the field accepts 0 through 9999: 12345 or -1 fail
        /// with the message, and 0 passes. Because int can never be null, Required is met even when
        /// the property was never set, so Range is the only bound here.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("NRO_BANCO")]
        public int NroBanco { get; set; }

        /// <summary>
        /// Same pattern as NroBanco with six digits: 999999 passes and 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("AGENCIA")]
        public int Agencia { get; set; }

        /// <summary>
        /// On a string, Required rejects null, empty and whitespace-only values by default.
        /// MaxLength counts every character, so any separator typed inside the account number uses
        /// part of the 13.
        /// </summary>
        [Required]
        [MaxLength(13)]
        [Column("CONTA")]
        public string Conta { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DES_BANCO")]
        public string DesBanco { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DES_AGENCIA")]
        public string DesAgencia { get; set; }

        /// <summary>
        /// Nullable numeric columns such as this one have no range check, so null means the value
        /// is absent and any long value is accepted.
        /// </summary>
        [Column("CONVENIO")]
        public long? Convenio { get; set; }

        [MaxLength(4)]
        [Column("ANO_CHEQUE")]
        public string AnoCheque { get; set; }

        [Column("NRO_BORDERO")]
        public int? NroBordero { get; set; }

        /// <summary>
        /// A char? with no pattern accepts any single character, unlike the flags further down that
        /// are limited to listed letters.
        /// </summary>
        [Column("PRAZO_COMPENSACAO")]
        public char? PrazoCompensacao { get; set; }

        [Column("NRO_SEQ_REMESSA")]
        public int? NroSeqRemessa { get; set; }

        [Column("NRO_SEQ_RETORNO")]
        public int? NroSeqRetorno { get; set; }

        [Column("VAL_CQ_ESPECIAL")]
        public double? ValCqEspecial { get; set; }

        [Column("NOSSO_NUMERO")]
        public long? NossoNumero { get; set; }

        /// <summary>
        /// Required with a non-nullable int is satisfied by the default 0, which also lies inside
        /// the 0 to 999 range, so an unset instance passes.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("MODELO_CHEQUE")]
        public int ModeloCheque { get; set; }

        [Column("TAXA_ADMINISTRADORA")]
        public double? TaxaAdministradora { get; set; }

        [Column("CARTEIRA")]
        public int? Carteira { get; set; }

        /// <summary>
        /// This digit is a string with no MaxLength, while DigitoAgencia is a single char and
        /// DigitoConta is capped at 2.
        /// </summary>
        [Column("DIGITO_BANCO")]
        public string DigitoBanco { get; set; }

        [Column("DIGITO_AGENCIA")]
        public char? DigitoAgencia { get; set; }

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

        /// <summary>
        /// RegularExpressionAttribute must match the whole converted value, so only the single
        /// characters '1' or '2' pass. A null value is treated as valid.
        /// </summary>
        [Column("EMISSAO")]
        [RegularExpression("[21]", ErrorMessage = "Apenas 2, 1 são permitidos.")]
        public char? Emissao { get; set; }

        /// <summary>
        /// This length of 595 recurs on InstrucaoProposta and LinkboletoInstrucao, so the three
        /// instruction texts share the same cap.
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

        /// <summary>
        /// The match is case-sensitive: 'S' and 'N' pass, while 's' or 'X' produce the message. The
        /// same rule holds for every "[SN]" flag below.
        /// </summary>
        [Column("GARANTIA_BANCARIA")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? GarantiaBancaria { get; set; }

        [MaxLength(16)]
        [Column("CONVENIO_LIDER")]
        public string ConvenioLider { get; set; }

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

        /// <summary>
        /// MaxLength(2) and StringRange both restrict this field. StringRange comes from
        /// MelveLin.Utils.Attributes and takes the four two-letter codes as its first argument, and
        /// its error message gives the meaning of each code.
        /// </summary>
        [MaxLength(2)]
        [Column("LAYOUT_PAGFOR")]
        [StringRange(new string[] { "L2", "L4", "OU", "B2"}, null, ErrorMessage = "L2 -> CNAB240 " +
            " L4 -> CNAB400 " +
            " OU -> OUTRO " +
            " B2 -> Versão do Banco do Brasil/CNAB240")]
        public string LayoutPagfor { get; set; }

        [MaxLength(25)]
        [Column("CONTROLE_PARTICIPANTE")]
        public string ControleParticipante { get; set; }

        [Column("CONTADOR_PG_GRUPO")]
        public char? ContadorPgGrupo { get; set; }

        /// <summary>
        /// A length of -1 tells MaxLengthAttribute to use the maximum allowed size, so the byte
        /// array is not limited by this attribute.
        /// </summary>
        [MaxLength(-1)]
        [Column("LOGO_BLOQUETO")]
        public byte[] LogoBloqueto { get; set; }

        [Column("CONTADOR_BL_GRUPO")]
        public char? ContadorBlGrupo { get; set; }

        /// <summary>
        /// Accepts only 'P', 'V' or 'A', which the message lists without meanings. Null passes.
        /// </summary>
        [Column("IMPRIME_PERC_VALOR_JUROS")]
        [RegularExpression("[PVA]", ErrorMessage = "Apenas P, V ou A são permitidos.")]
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
        /// This property is a non-nullable char, so an unset instance holds '\0'. Required accepts
        /// it, but the pattern does not, so validation fails until 'S' or 'N' is assigned.
        /// </summary>
        [Required]
        [Column("CONSIDERAR_BLOQUETO_PROPOSTA")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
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

        /// <summary>
        /// A nullable date. Null leaves the closing date empty.
        /// </summary>
        [Column("DTA_ENCERRAMENTO")]
        public DateTime? DtaEncerramento { get; set; }

        [Column("VENCIMENTO_FIXO")]
        public char? VencimentoFixo { get; set; }

        /// <summary>
        /// Registro7 and Registro8 each allow up to 4000 characters and are not checked against any
        /// pattern.
        /// </summary>
        [MaxLength(4000)]
        [Column("REGISTRO7")]
        public string Registro7 { get; set; }

        [MaxLength(4000)]
        [Column("REGISTRO8")]
        public string Registro8 { get; set; }

        /// <summary>
        /// The allowed values are C (Cielo), R (Rede), D (D-TEF), O (others), E (Equals Core) and P
        /// (BeltaroPay). The error message is the only place in the code that lists what each
        /// letter means.
        /// </summary>
        [Column("LAYOUT")]
        [RegularExpression("[CRDOEP]", ErrorMessage = "C -> Cielo  " +
            "R -> Rede  " +
            "D -> D-TEF  " +
            "O -> Outros  " +
            "E -> Equals Core  " +
            "P -> BeltaroPay")]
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
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? BancoSerasa { get; set; }

        [Column("INFORMACAO_REMESSA_PAGFOR")]
        [RegularExpression("[NDB]", ErrorMessage = "N -> Como informado  " +
            "D -> Linha digitada  " +
            "B -> Código de barra")]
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
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? CalculaAtraso { get; set; }

        /// <summary>
        /// The int is converted to text before matching, so only 0 to 4 pass. For example, 10
        /// becomes "10", which is longer than one character, and fails, and -1 fails too.
        /// </summary>
        [Column("TIPO_ENTREGA")]
        [RegularExpression("[01234]", ErrorMessage = "0 -> Postagem pelo Cedente  " +
            "1 -> Sacado via Correios  " +
            "2 -> Cedente via Agência CAIXA  " +
            "3 -> Sacado via e-mail  " +
            "4 -> Sacado via SMS")]
        public int? TipoEntrega { get; set; }

        [Column("MULTA_ATRASO_BLOQUETO")]
        public double? MultaAtrasoBloqueto { get; set; }

        /// <summary>
        /// Like ConsiderarBloquetoProposta, this is a required non-nullable char whose default '\0'
        /// fails the pattern, so only 'B' or 'S' produce a valid record.
        /// </summary>
        [Required]
        [Column("TIPO_CARTEIRA")]
        [RegularExpression("[BS]", ErrorMessage = "B –> Bradesco  " +
            "S –> Safra")]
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
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? UsaHubbancarioCp { get; set; }

        [Column("USA_HUBBANCARIO_CR")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? UsaHubbancarioCr { get; set; }

        [Column("CONCILIADORA_PRODUTO")]
        public int? ConciliadoraProduto { get; set; }

        [Column("CONCILIADORA_OPERADORA")]
        public int? ConciliadoraOperadora { get; set; }

        [Column("CONCILIADORA_MODALIDADE")]
        public int? ConciliadoraModalidade { get; set; }

        [Column("ORIGEM_PAGAMENTO")]
        public int? OrigemPagamento { get; set; }

        /// <summary>
        /// This property and the secret, key and scope strings below are plain strings limited only
        /// by length. The model does not require them to be filled in together, even when
        /// UsaItauOnline is 'S'.
        /// </summary>
        [MaxLength(100)]
        [Column("ITAU_CLIENT_ID")]
        public string ItauClientId { get; set; }

        [MaxLength(300)]
        [Column("ITAU_CLIENT_SECRET")]
        public string ItauClientSecret { get; set; }

        [MaxLength(100)]
        [Column("ITAU_CHAVE")]
        public string ItauChave { get; set; }

        [Column("USA_ITAU_ONLINE")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? UsaItauOnline { get; set; }

        [MaxLength(300)]
        [Column("ITAU_SCOPE")]
        public string ItauScope { get; set; }

        /// <summary>
        /// These "[SN]" flags follow the same rule: only an uppercase 'S' or 'N' is accepted, and
        /// null means no choice was stored.
        /// </summary>
        [Column("AREDONDAR_NA_PRIMEIRA_PARCELA")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? AredondarNaPrimeiraParcela { get; set; }

        [Column("NOSSONUMERO_17DIG_BB")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas S ou N são permitidos.")]
        public char? Nossonumero17digBb { get; set; }

        [Column("CONTADOR_BL_GRUPO_EMPRESA")]
        public char? ContadorBlGrupoEmpresa { get; set; }

        [Column("TIPO_ARREDONDAMENTO")]
        [RegularExpression("[APS]", ErrorMessage = "Apenas A, P ou S são permitidos.")]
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
        /// The five BANCO_BLOQUEADO_* flags, one per suffix, carry no pattern, so any single
        /// character or null is accepted.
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
        /// The `new` modifier hides an inherited member of the same name. Code that holds the
        /// object through a FinBancoBaseModel reference reads the base member instead of this one,
        /// so the two can hold different values. Unlike its neighbours, it carries no Column
        /// attribute.
        /// </summary>
        public new string CNPJ { get; set; }


        [Column("TIPO_BANCO")]
        public char? TipoBanco { get; set; }

        [Column("COD_FINANCEIRA")]
        public long? CodigoFinanceira { get; set; }


        /// <summary>
        /// No MaxLength is declared, so DataAnnotations validation places no limit on this name.
        /// </summary>
        [Column("NOME")]
        public string Nome { get; set; }

        /// <summary>
        /// This is the only property here with neither a Column attribute nor a validation rule, so
        /// any int or null is accepted.
        /// </summary>
        public int? DiasLimitePagamento { get; set; }
    }
}

/*
 * Declares the validated shapes of a formation record and its child rows. The main record, the
 * payment condition, the consortium and the accessory classes are each keyed by a Sequencia
 * member, and two unvalidated read models follow. All checks come from DataAnnotations attributes.
 * Range, MaxLength and RegularExpression let null through, so every member typed int?, long?,
 * decimal?, double? or char? is optional. A non-nullable int that starts at 0 with a Range minimum
 * of 1 fails until a real value is assigned. Most members of the first, second and fourth classes
 * are public fields whose initializers give their starting values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFormacaoModel
    {
        /// <summary>
        /// Starts at 0, below the Range minimum of 1, so a new instance fails validation until
        /// Sequencia is set; the same holds for Cliente, Empresa and Revenda below.
        /// </summary>
        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999999.")]
        public int Sequencia = 0;

        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999999.")]
        public int Cliente = 0;

        /// <summary>
        /// Unlike the other keys, Usuario accepts 0, so its default passes the Range check.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Usuario = 0;

        /// <summary>
        /// With no initializer, an unset DtaFormacao holds DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime DtaFormacao;

        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa = 0;

        [Required]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        public int Revenda = 0;

        /// <summary>
        /// The upper bound 9999999999 is a long literal, which C# converts to double, so this Range
        /// uses the double overload; a null Contato skips the check.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999.")]
        public long? Contato = null;

        [Range(0, 9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999.")]
        public int? Proposta = null;

        /// <summary>
        /// MaxLength counts characters and lets null through, so Veiculo, Modelo and Pacote are
        /// optional but capped at 20, 20 and 10 characters.
        /// </summary>
        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Veiculo = null;

        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Modelo = null;

        [MaxLength(10, ErrorMessage = "O campo aceita no máximo 10 caracteres.")]
        public string Pacote = null;

        /// <summary>
        /// The decimal amounts below share one double-based Range of 0 to 999999999999999.99; each
        /// value is converted to double for the comparison, and null passes.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValModelo = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValPacote = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValBase = null;

        /// <summary>
        /// PerDesconto is a double bounded by 0 and 999.9999, while PerEntrada below is a
        /// non-nullable int bounded by 999.
        /// </summary>
        [Range(0, 999.9999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.9999.")]
        public double? PerDesconto = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValDesconto = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValFrete = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValSeguro = null;

        /// <summary>
        /// PerEntrada and Prazo are non-nullable ints starting at 0, which lies inside their 0 to
        /// 999 range, so both pass validation when never assigned.
        /// </summary>
        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int PerEntrada = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValEntrada = null;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? SaldoFinanciar = null;

        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int Prazo = 0;

        /// <summary>
        /// Fator is a non-nullable decimal, so unlike the nullable amounts above it always holds a
        /// value and is always range-checked; its default 0 passes.
        /// </summary>
        [Range(0, 99.9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.9999999.")]
        public decimal Fator = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValParcelas = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValRetorno = 0;

        [Range(0, 9999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999.")]
        public int? AnoModelo = null;

        /// <summary>
        /// NovoUsado carries no validation attribute, so any character or null is accepted.
        /// </summary>
        public char? NovoUsado = null;

        /// <summary>
        /// RegularExpression must match the whole text of the char, so only 'C' or 'L' pass; a null
        /// Tipo, its default, is not checked.
        /// </summary>
        [RegularExpression("[CL]", ErrorMessage = "O campo aceita apenas os caracteres C ou L.")]
        public char? Tipo;

        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Financeira = null;

        /// <summary>
        /// MaxLength with no length sets no limit, and the Column attribute maps Observacao to a
        /// varchar(MAX) column.
        /// </summary>
        [MaxLength]
        [Column(TypeName = "varchar(MAX)")]
        public string Observacao = null;

        /// <summary>
        /// ValOutrosRetFin and the Fin amounts after it are non-nullable decimals starting at 0, so
        /// their defaults sit on the lower bound and pass.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValOutrosRetFin = 0;

        /// <summary>
        /// ComissaoVendedorFin tops out at 99.99, while TaxaFinanc and TaxaRetorno below allow up
        /// to 999.99.
        /// </summary>
        [Range(0, 99.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.99.")]
        public double ComissaoVendedorFin = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValRetTacFin = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValPlusFin = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValSeguroFin = 0;

        [Range(0, 999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.99.")]
        public double TaxaFinanc = 0;

        [Range(0, 999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.99.")]
        public double TaxaRetorno = 0;

        /// <summary>
        /// TabelaRetorno has no initializer, so it starts as null like the other optional strings
        /// and passes MaxLength.
        /// </summary>
        [MaxLength(6, ErrorMessage = "O campo aceita no máximo 6 caracteres.")]
        public string TabelaRetorno;

        [MaxLength(10, ErrorMessage = "O campo aceita no máximo 10 caracteres.")]
        public string CodTabelaFin = null;

        /// <summary>
        /// Codigo allows 0, so its default passes.
        /// </summary>
        [Range(0, 999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999.")]
        public int Codigo = 0;

        /// <summary>
        /// DefaultValue is only metadata and assigns nothing: the field starts at 0, outside its 1
        /// to 999 Range, so Verificador must be set before validation passes.
        /// </summary>
        [DefaultValue(1)]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        public int Verificador = 0;

        [MaxLength(3000, ErrorMessage = "O campo aceita no máximo 3000 caracteres.")]
        public string ObservacaoInterna = null;

        /// <summary>
        /// As with Verificador, DefaultValue does not assign 'N': SemVeiculo starts as null, which
        /// skips the S or N pattern check.
        /// </summary>
        [DefaultValue("N")]
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os caracteres S ou N.")]
        public char? SemVeiculo;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValBonus = null;

        /// <summary>
        /// IdCredline and IdBancovw are capped at 100 characters and IdCredere at 50; all start as
        /// null and so pass.
        /// </summary>
        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string IdCredline = null;

        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string IdBancovw = null;

        /// <summary>
        /// CodSpfBancovw accepts only 0 through 3, or null.
        /// </summary>
        [Range(0, 3, ErrorMessage = "O campo aceita apenas valores entre 0 e 3.")]
        public int? CodSpfBancovw = null;

        [MaxLength(50, ErrorMessage = "O campo aceita no máximo 50 caracteres.")]
        public string IdCredere = null;

        /// <summary>
        /// The bound 9999999999999999999 exceeds long, so it is a ulong literal converted to double
        /// for the double Range overload, and the decimal value is converted to double when
        /// compared.
        /// </summary>
        [Range(0, 9999999999999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999999999999.")]
        public decimal? IdPropostaCredere = null;
    }

    /// <summary>
    /// Holds one payment row for a Sequencia. Pagamento starts at 0 and must be set to 1 to 999.
    /// Empresa is not marked Required, yet its default 0 still fails its 1 to 999999 Range.
    /// </summary>
    public class VeiFormacaoCondicaoModel
    {
        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo permite apenas números de 1 à 99999999.")]
        public int Sequencia = 0;

        [Required]
        [Range(1, 999, ErrorMessage = "O campo permite apenas números de 1 à 999.")]
        public int Pagamento = 0;

        [Range(1, 999999, ErrorMessage = "O campo permite apenas números de 1 à 999999.")]
        public int Empresa = 0;

        /// <summary>
        /// Condicao and Avaliacao both allow 0 as a value, so their defaults pass.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "O campo permite apenas números de 0 à 999999.")]
        public int Condicao = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValPagamento = 0;

        [Range(0, 9999999, ErrorMessage = "O campo permite apenas números de 0 à 9999999.")]
        public int? Avaliacao = null;

        /// <summary>
        /// Grupo, Cota and Administradora are properties, not fields, and repeat the ranges of
        /// VeiFormacaoConsorcioModel; null passes all three.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Grupo { get; set; }

        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Cota { get; set; }

        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Administradora { get; set; }
    }

    /// <summary>
    /// Carries only the consortium members, keyed by Sequencia; as a non-nullable int property
    /// Sequencia starts at 0 and fails the Range minimum of 1 until set.
    /// </summary>
    public class VeiFormacaoConsorcioModel
    {
        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo permite apenas números de 1 à 99999999.")]
        public int Sequencia { get; set; }

        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Grupo { get; set; }

        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Cota { get; set; }

        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Administradora { get; set; }
    }

    /// <summary>
    /// Holds one accessory line, keyed by Sequencia and Empresa, both of which must be set to at
    /// least 1.
    /// </summary>
    public class VeiFormacaoAcessorioModel
    {
        [Required]
        [Range(1, 99999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 99999999.")]
        public int Sequencia = 0;

        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa = 0;

        /// <summary>
        /// Required rejects a null, empty or whitespace-only Acessorio, and MaxLength caps it at 22
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(22, ErrorMessage = "O campo aceita no máximo 22 caracteres.")]
        public string Acessorio;

        [Required]
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99")]
        public decimal ValAcessorio;

        /// <summary>
        /// Somar is a non-nullable char with no initializer, so it starts as '\0', which fails the
        /// S or N pattern; each accessory must set it explicitly.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os caracteres S ou N.")]
        public char Somar;

        /// <summary>
        /// ValPeca and ValServico start at 0 and are optional for validation.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99")]
        public decimal ValPeca = 0;

        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99")]
        public decimal ValServico = 0;
    }
    #region DMS_Beltaro

    #region Models Class

    /// <summary>
    /// Unvalidated read model; Proposta is a string here, unlike the int? on VeiFormacaoModel.
    /// </summary>
    public class InicializaAbaFormacaoPrecoContatosInteresseModel
    {
        public DateTime DataFormacao { get; set; }
        public string Veiculo { get; set; }
        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public decimal ValTotal { get; set; }
        public string Proposta { get; set; }
        public string NomeFinanceira { get; set; }
    }

    /// <summary>
    /// Unvalidated read model that stores Sequencia, Contato, Ficha and all amounts as double; each
    /// Val member from ValAgregados to ValUsadoTroca has a matching Per member, while ValTrocoUsado
    /// stands alone.
    /// </summary>
    public class VeiFormacaoSimplificadaModel
    {
        public double Sequencia { get; set; }
        public DateTime DataFormacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public double Contato { get; set; }
        public double Ficha { get; set; }
        public double ValVeiculo { get; set; }
        public double ValAgregados { get; set; }
        public double PerAgregados { get; set; }
        public double ValRecursoProprio { get; set; }
        public double PerRecursoProprio { get; set; }
        public double ValFinanciamento { get; set; }
        public double PerFinanciamento { get; set; }
        public double ValLeasing { get; set; }
        public double PerLeasing { get; set; }
        public double ValConsorsio { get; set; }
        public double PerConsorsio { get; set; }
        public double ValUsadoTroca { get; set; }
        public double PerUsadoTroca { get; set; }
        public double ValTrocoUsado { get; set; }
        public int FormaContato { get; set; }
    }
    #endregion
    #endregion
}

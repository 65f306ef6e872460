/*
 * Request and response shapes for client data. Each class is a bag of properties with no
 * behaviour. The only links between them are that InformacoesClienteModel extends
 * FatClienteCompletoModel and that CamposObrigatoriosClienteModel holds lists of
 * CamposObrigatorios. Column attributes tie properties to upper-case database column names, while
 * Required, MaxLength and Range set the limits that data-annotation validation checks. Several
 * classes repeat names from the full client record, such as Nome, UfEntrega, PctIssqnRetido and
 * ReterInss, and each holds a smaller subset of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Cliente is long? so it can be left out and arrive as null, while Empresa and Revenda are
    /// plain int and default to 0.
    /// </summary>
    public class LeDadosClienteQuestionarioRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long? Cliente { get; set; }
    }

    public class ClienteVendaVeiculosModel
    {
        /// <summary>
        /// Required rejects null and, by default, empty or whitespace-only strings. MaxLength(70)
        /// rejects anything longer, so a 71-character name fails.
        /// </summary>
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public string Nome { get; set; }

        [MaxLength(10)]
        [Column("TIPOVIA_ENTREGA")]
        public string TipoviaEntrega { get; set; }

        [Column("CATEGORIA")]
        public int? Categoria { get; set; }

        [MaxLength(70)]
        [Column("LOGRADOURO_ENTREGA")]
        public string LogradouroEntrega { get; set; }

        [MaxLength(60)]
        [Column("COMPLEMENTO_ENTREGA")]
        public string ComplementoEntrega { get; set; }

        [MaxLength(50)]
        [Column("BAIRRO_ENTREGA")]
        public string BairroEntrega { get; set; }

        [MaxLength(50)]
        [Column("MUNICIPIO_ENTREGA")]
        public string MunicipioEntrega { get; set; }

        [MaxLength(2)]
        [Column("UF_ENTREGA")]
        public string UfEntrega { get; set; }

        [Column("RAMAL")]
        public int? Ramal { get; set; }

        [Column("TELEFONE")]
        public Int64? Telefone { get; set; }

        [Column("CELULAR")]
        public Int64? Celular { get; set; }

        [Column("DDD_TELEFONE")]
        public int? DDDTelefone { get; set; }

        [Column("CLIENTE_ESTRANGEIRO")]
        public char? ClienteEstrangeiro { get; set; }

        /// <summary>
        /// Held as a number, so a CEP that starts with zero, such as 01234567, arrives as 1234567.
        /// Pad it to eight digits before showing it or comparing it as text.
        /// </summary>
        [Column("CEP_ENTREGA")]
        public int? CepEntrega { get; set; }
    }

    public class TransacaoSaidaVeiculosModel
    {
        public char? ConsumidorFinal { get; set; }

        public string UfEntrega { get; set; }
    }

    /// <summary>
    /// Adds tax-registration and withholding settings to the properties of FatClienteCompletoModel,
    /// with no Column attributes of its own.
    /// </summary>
    public class InformacoesClienteModel : FatClienteCompletoModel
    {
        public string InscricaoEstadual { get; set; }

        public int? InscricaoSuframa { get; set; }

        public char? CalculaPccPecas { get; set; }

        public char? CalculaPccVeiculos { get; set; }

        public string IncidePisSt { get; set; }

        public string IncideCofinsSt { get; set; }

        public string IncideCsll { get; set; }

        public int? ValBasePcc { get; set; }

        public string EhOrgaoPublico { get; set; }
    }

    public class ClienteNomeModel
    {
        public int Cliente { get; set; }

        public string Nome { get; set; }
    }

    public class DadosFornecedoresRennotia
    {
        /// <summary>
        /// Range allows 0 through 99999999, the eight-digit limit its message states, so 100000000
        /// or any negative key fails validation.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [MaxLength(14)]
        public string Cnpj { get; set; }

        public string Cpf { get; set; }

        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
    }

    public class ObterIssqnRetidoRequestModel
    {
        public int CodigoCliente { get; set; }
    }

    public class ObterIssqnRetidoResponseModel
    {
        [Column("ISENTAR_ISS")]
        public char? IsentarIss { get; set; }

        [Column("RETER_INSS")]
        public char? ReterInss { get; set; }

        [Column("ICMS_COMO_DESCONTO")]
        public char? IcmsComoDesconto { get; set; }

        [MaxLength(50)]
        [Column("MUNICIPIO")]
        public string Municipio { get; set; }

        [Column("UF")]
        public string UF { get; set; }

        [Column("PCT_ISSQN_RETIDO")]
        public decimal? PctIssqnRetido { get; set; }

    }

    public class FatClienteCigModel
    {
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        /// <summary>
        /// A char cannot be null, so Required never rejects it: an unset value arrives as '\0' and
        /// passes.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        [Required]
        [MaxLength(4)]
        public string TipoPessoa { get; set; }

        /// <summary>
        /// Capped at 14 characters, which fits a CNPJ's fourteen digits sent without punctuation. A
        /// formatted one such as 12.345.678/0001-95 has 18 characters and fails.
        /// </summary>
        [MaxLength(14)]
        public string CpfCgc { get; set; }

        [MaxLength(50)]
        public string Municipio { get; set; }

        [MaxLength(2)]
        public string Uf { get; set; }

        [MaxLength(70)]
        public string Rua { get; set; }

        [MaxLength(50)]
        public string Bairro { get; set; }

        public int? Cep { get; set; }
    }

    /// <summary>
    /// Carries the media, attribute and preferred-vehicle answers under the same names that
    /// FatClienteUpdateModel copies. Every property here is nullable.
    /// </summary>
    public class RetornaRegistrosStarclassModel
    {
        public char? MidiaTvRennotia { get; set; }

        public char? MidiaInternetRennotia { get; set; }

        public char? MidiaRevistasRennotia { get; set; }

        public char? MidiaJornaisRennotia { get; set; }

        public char? MidiaRadioRennotia { get; set; }

        public char? MidiaOutrosRennotia { get; set; }

        public string MidiaOutrosDescRennotia { get; set; }

        public string ObsEntrevistaConsRennotia { get; set; }

        public char? VeiPreferidoSedan { get; set; }

        public char? VeiPreferidoAmg { get; set; }

        public char? VeiPreferidoAllroad { get; set; }

        public char? VeiPreferidoRoadster { get; set; }

        public char? VeiPreferidoCoupe { get; set; }

        public char? VeiPreferidoSportourer { get; set; }

        public int? AtributoEstilo { get; set; }

        public int? AtributoDesempenho { get; set; }

        public int? AtributoDesign { get; set; }

        public int? AtributoConforto { get; set; }

        public int? AtributoPreco { get; set; }

        public int? AtributoSeguranca { get; set; }

        public int? AtributoOutros { get; set; }

        public string AtributoOutrosDesc { get; set; }

        public DateTime? DtaEntrevistaConsRennotia { get; set; }
    }

    /// <summary>
    /// None of the three lists has an initializer, so each is null until assigned; check for null
    /// before iterating.
    /// </summary>
    public class CamposObrigatoriosClienteModel
    {
        public IList<CamposObrigatorios> CamposFatCli { get; set; }
        public IList<CamposObrigatorios> CamposPesFis { get; set; }
        public IList<CamposObrigatorios> CamposPesJur { get; set; }
    }

    public class ClienteFechamentoOsModel
    {
        /// <summary>
        /// As in FatClienteCigModel, Required on a char also accepts the default '\0'.
        /// </summary>
        [Required]
        public char Fisjur { get; set; }

        public char? IsentarInss { get; set; }

        public char? IcmsComoDesconto { get; set; }

        public char? ReterInss { get; set; }

        public char? ReterIr { get; set; }

        public int? Categoria { get; set; }

        [MaxLength(50)]
        public string Municipio { get; set; }

        [MaxLength(2)]
        public string Uf { get; set; }

        /// <summary>
        /// A double here, while ObterIssqnRetidoResponseModel holds the same-named figure as a
        /// decimal, so moving a value from that model to this one needs an explicit cast.
        /// </summary>
        public double? PctIssqnRetido { get; set; }

        public char? SomaIpiBaseIcmsCalcSt { get; set; }

        public char? RetemPisCofins { get; set; }

        public decimal? ValMinimoReterIrrfCli { get; set; }

        /// <summary>
        /// Both payment-code fields are single strings capped at 100 characters rather than
        /// collections.
        /// </summary>
        [MaxLength(100)]
        public string CodigosPagtoIrReinf { get; set; }

        [MaxLength(100)]
        public string CodigosPagtoPccReinf { get; set; }
    }
}

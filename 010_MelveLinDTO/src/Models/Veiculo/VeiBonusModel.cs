/*
 * Data-transfer models for vehicle bonus records and the requests that query or change them.
 * VeiBonusModel maps one bonus row to table columns through Column attributes and adds its columns
 * to the key fields inherited from VeiBonusBaseModel. An update travels as
 * VeiBonusEstruturaUpdateModel, pairing the new row with the key of the row being replaced.
 * VeiBonusUpdateModel merges those two parts into one object that holds both the old key and the
 * new values. The remaining classes are request bodies, each checked by data annotations before
 * use.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Full bonus row. Empresa and Bonus come from the base class, as the update constructor reads
    /// them from a VeiBonusBaseModel.
    /// </summary>
    public class VeiBonusModel : VeiBonusBaseModel
    {
        /// <summary>
        /// Modelo is the only required column declared here. Its limit of 20 characters is the same
        /// one the request models below set for Modelo.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <summary>
        /// The start and end dates here and in the pairs below are nullable, so either end of a
        /// range may be absent. Nothing in this class checks that a start date comes before its end
        /// date.
        /// </summary>
        [Column("DTA_COMPRA_INICIO")]
        public DateTime? DtaCompraInicio { get; set; }

        [Column("DTA_COMPRA_FIM")]
        public DateTime? DtaCompraFim { get; set; }

        [Column("DTA_VENDA_INICIO")]
        public DateTime? DtaVendaInicio { get; set; }

        [Column("DTA_VENDA_FIM")]
        public DateTime? DtaVendaFim { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("VAL_BONUS")]
        public decimal? ValBonus { get; set; }

        [MaxLength(20)]
        [Column("NRO_COMUNICADO")]
        public string NroComunicado { get; set; }

        [Column("PORTAS")]
        public int? Portas { get; set; }

        /// <summary>
        /// A single-character column that may also be null.
        /// </summary>
        [Column("VALIDA_TOD_OPC")]
        public char? ValidaTodOpc { get; set; }

        [MaxLength(10)]
        [Column("GRUPO_BONUS")]
        public string GrupoBonus { get; set; }

        [Column("DTA_EMPLACADO_INICIO")]
        public DateTime? DtaEmplacadoInicio { get; set; }

        [Column("DTA_EMPLACADO_FIM")]
        public DateTime? DtaEmplacadoFim { get; set; }

        [Column("DTA_PRODUCAO_INICIO")]
        public DateTime? DtaProducaoInicio { get; set; }

        [Column("DTA_PRODUCAO_FIM")]
        public DateTime? DtaProducaoFim { get; set; }

        [Column("DTA_CADASTRO")]
        public DateTime? DtaCadastro { get; set; }

        [MaxLength(100)]
        [Column("MNEMONICO")]
        public string Mnemonico { get; set; }

        [MaxLength(100)]
        [Column("GRUPO_RESTRICOES")]
        public string GrupoRestricoes { get; set; }

        [Column("COR")]
        public int? Cor { get; set; }

        [MaxLength(100)]
        [Column("COM_OPICIONAL")]
        public string ComOpicional { get; set; }

        [Column("DATA_LICENCIAMENTO_INI")]
        public DateTime? DataLicenciamentoIni { get; set; }

        [Column("DATA_LICENCIAMENTO_FIM")]
        public DateTime? DataLicenciamentoFim { get; set; }

        [Column("DATA_FABRICACAO_INI")]
        public DateTime? DataFabricacaoIni { get; set; }

        [Column("DATA_FABRICACAO_FIM")]
        public DateTime? DataFabricacaoFim { get; set; }
    }

    /// <summary>
    /// The Original* properties keep the key as it was before the edit, so the key itself can
    /// change. For example, moving bonus 10 to number 12 gives OriginalBonus = 10 and Bonus = 12.
    /// </summary>
    public class VeiBonusUpdateModel : VeiBonusModel
    {
        // Primary Key
        public int OriginalEmpresa { get; set; }
        public int OriginalBonus { get; set; }

        /// <summary>
        /// Only the key is taken from registroOriginal, and every other value comes from
        /// registroBase. A column added to VeiBonusModel must also be copied here, or the update
        /// model leaves it at its default. Declaring this constructor removes the implicit
        /// parameterless one.
        /// </summary>
        public VeiBonusUpdateModel(VeiBonusModel registroBase, VeiBonusBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalBonus = registroOriginal.Bonus;
            Bonus = registroBase.Bonus;
            Modelo = registroBase.Modelo;
            DtaCompraInicio = registroBase.DtaCompraInicio;
            DtaCompraFim = registroBase.DtaCompraFim;
            DtaVendaInicio = registroBase.DtaVendaInicio;
            DtaVendaFim = registroBase.DtaVendaFim;
            AnoFabricacao = registroBase.AnoFabricacao;
            AnoModelo = registroBase.AnoModelo;
            ValBonus = registroBase.ValBonus;
            NroComunicado = registroBase.NroComunicado;
            Portas = registroBase.Portas;
            ValidaTodOpc = registroBase.ValidaTodOpc;
            GrupoBonus = registroBase.GrupoBonus;
            DtaEmplacadoInicio = registroBase.DtaEmplacadoInicio;
            DtaEmplacadoFim = registroBase.DtaEmplacadoFim;
            DtaProducaoInicio = registroBase.DtaProducaoInicio;
            DtaProducaoFim = registroBase.DtaProducaoFim;
            DtaCadastro = registroBase.DtaCadastro;
            Mnemonico = registroBase.Mnemonico;
            GrupoRestricoes = registroBase.GrupoRestricoes;
            Cor = registroBase.Cor;
            ComOpicional = registroBase.ComOpicional;
            DataLicenciamentoIni = registroBase.DataLicenciamentoIni;
            DataLicenciamentoFim = registroBase.DataLicenciamentoFim;
            DataFabricacaoIni = registroBase.DataFabricacaoIni;
            DataFabricacaoFim = registroBase.DataFabricacaoFim;
        }
    }

    /// <summary>
    /// Holds the two inputs the VeiBonusUpdateModel constructor takes: the new values and the
    /// identifying key.
    /// </summary>
    public class VeiBonusEstruturaUpdateModel
    {
        public VeiBonusModel NovosDadosRegistro { get; set; }
        public VeiBonusBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Search filter. Only Empresa is validated, within 1 to 999999. Each nullable filter left null
    /// carries no value.
    /// </summary>
    public class VeiBonusRequestModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        
        public int? Bonus { get; set; }

        public string Modelo { get; set; }

        public int? AnoFabricacao { get; set; }

        public int? AnoModelo { get; set; }

        public string NroComunicado { get; set; }

        /// <summary>
        /// Defaults to false when the request omits it.
        /// </summary>
        public bool TodosOsBonus { get; set; } = false;

        public DateTime? DtaCompraInicio { get; set; }

        public DateTime? DtaCompraFim { get; set; }

        public DateTime? DtaVendaInicio { get; set; }

        public DateTime? DtaVendaFim { get; set; }

        public DateTime? DtaProducaoInicio { get; set; }

        public DateTime? DtaProducaoFim { get; set; }

        /// <summary>
        /// The filter takes a cadastro date range, while the row stores a single DtaCadastro.
        /// </summary>
        public DateTime? DtaCadastroInicio { get; set; }

        public DateTime? DtaCadastroFim { get; set; }
    }

    /// <summary>
    /// Copies bonus BonusAtual into BonusNovo for one Modelo. Because an int defaults to 0, an
    /// omitted number fails its Range of 1 or more rather than Required.
    /// </summary>
    public class VeiBonusRequestDuplicaModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Bonus numbers are limited to 5 digits (1 to 99999), while Empresa allows 6.
        /// </summary>
        [Required]
        [Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int BonusAtual { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int BonusNovo { get; set; }
    }

    /// <summary>
    /// Identifies one bonus for one Modelo, checked with the same Range and MaxLength limits as
    /// above.
    /// </summary>
    public class VeiRequestBonusOpcional
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Bonus { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Adds Empresa and Bonus, each with a required range, to the members inherited from
    /// BuscaSelRegistro.
    /// </summary>
    public class VeiRequestRevenda : BuscaSelRegistro
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Bonus { get; set; }
    }

    /// <summary>
    /// Same as VeiRequestRevenda with a required Modelo of at most 20 characters added.
    /// </summary>
    public class VeiRequestOpcionais : BuscaSelRegistro
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Required]
        [Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Bonus { get; set; }
    }
}

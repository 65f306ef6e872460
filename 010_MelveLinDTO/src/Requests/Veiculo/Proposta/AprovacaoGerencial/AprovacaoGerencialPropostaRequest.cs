/*
 * Describes the filters of a proposal approval listing. It has the keys Empresa, Revenda and
 * Usuario, then header filters such as customer, name, proposal, Revendas, NovoUsado, vehicle,
 * chassis, emission dates and plate, then nullable char check boxes for proposal state and sale
 * type. Newtonsoft attributes decide which members appear when the object is serialized: Empresa
 * and Revenda always do, while the filters marked Ignore drop out when null. NovoUsado must be a
 * single N, U or T when present, and "T" equals its DefaultValue, so it is left out of the JSON
 * just like null.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

public class AprovacaoGerencialPropostaRequest
{
    /// <summary>
    /// Include writes the key even when it is 0, so a reader always finds Empresa and Revenda.
    /// </summary>
    [JsonProperty("Empresa", DefaultValueHandling = DefaultValueHandling.Include)]
    public int Empresa { get; set; }

    [JsonProperty("Revenda", DefaultValueHandling = DefaultValueHandling.Include)]
    public int Revenda { get; set; }

    /// <summary>
    /// Ignore drops Usuario from the JSON when it is null, the same value its DefaultValue
    /// declares.
    /// </summary>
    [DefaultValue(null)]
    [JsonProperty("Usuario", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int? Usuario { get; set; }


    #region filtros do header

    /// <summary>
    /// Range skips null, so Cliente is optional and is only checked when a number is sent.
    /// </summary>
    [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
    [JsonProperty("Cliente", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int? Cliente { get; set; }

    /// <summary>
    /// StringLength caps Nome at 70 characters, and a null value passes and is then omitted from
    /// the JSON.
    /// </summary>
    [StringLength(70, MinimumLength = 0)]
    [DefaultValue(null)]
    [JsonProperty("Nome", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string Nome { get; set; }

    [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
    [DefaultValue(null)]
    [JsonProperty("Proposta", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int? Proposta { get; set; }

    /// <summary>
    /// Revendas is a single string of at most 70 characters rather than a list, and is omitted when
    /// null.
    /// </summary>
    [StringLength(70, MinimumLength = 0)]
    [DefaultValue(null)]
    [JsonProperty("Revendas", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string Revendas { get; set; }

    ///<summary>
    /// N -> Novo
    /// U -> Usado
    /// null -> Todos
    ///</summary>
    [RegularExpression("[NUT]", ErrorMessage = "N -> Novo  U -> Usado null -> Todos")]
    [DefaultValue("T")]
    [JsonProperty("NovoUsado", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string NovoUsado { get; set; }

    [StringLength(20, MinimumLength = 0)]
    [DefaultValue(null)]
    [JsonProperty("Veiculo", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string Veiculo { get; set; }

    [StringLength(17, MinimumLength = 0)]
    [DefaultValue(null)]
    [JsonProperty("Chassi", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string Chassi { get; set; }

    /// <summary>
    /// Start of the emission-date filter; when null it is omitted from the JSON, and the same holds
    /// for DtaEmissaoFin below.
    /// </summary>
    [DefaultValue(null)]
    [JsonProperty("DtaEmissaoIni", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public DateTime? DtaEmissaoIni { get; set; }

    [DefaultValue(null)]
    [JsonProperty("DtaEmissaoFin", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public DateTime? DtaEmissaoFin { get; set; }

    /// <summary>
    /// Placa allows at most 7 characters; null passes validation and is not serialized.
    /// </summary>
    [StringLength(7, MinimumLength = 0)]
    [DefaultValue(null)]
    [JsonProperty("Placa", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public string Placa { get; set; }

    #endregion

    #region check boxes

    /// <summary>
    /// The check boxes up to SomentePropostasDaRevenda carry no attributes, so any char is accepted
    /// and each is serialized under its own property name.
    /// </summary>
    public char? PropostaAberta { get; set; }
    public char? PropostaPendenteAprovacao { get; set; }
    public char? PropostaAprovadaGerencial { get; set; }
    public char? PropostaAprovadaFinanceiro { get; set; }
    public char? NotaFiscalEmitida { get; set; }
    public char? Rejeitada { get; set; }
    public char? Encerrada { get; set; }
    public char? TipoVendaDireta { get; set; }
    public char? TipoVendaFrotista { get; set; }
    public char? TipoVendaNormal { get; set; }
    public char? SomentePropostasDaRevenda { get; set;}
    /// <summary>
    /// Unlike the check boxes above it, ConsiderarRevenda is left out of the JSON when it is null.
    /// </summary>
    [DefaultValue(null)]
    [JsonProperty("ConsiderarRevenda", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public char? ConsiderarRevenda { get; set; }

    #endregion
}

/*
 * Models one JSON list feed of application records and one create payload, using two JSON
 * libraries. AplicacaoCigRetorno and RennotiaAplicacaoCigModel use System.Text.Json names and
 * Column tags to read and store the list. AplicacaoCigResponse and RennotiaAplicacaoCigPostModel
 * use Newtonsoft attributes for the payload and its reply. In the payload, several JsonIgnore
 * string properties are views over serialized members. DataDeInicio formats and parses
 * DataInicioGarantia. CigRennotiaString wraps the nullable Guid. The five *Id strings wrap the
 * Guid inside an AplicacaoCigReferencia object, which they create when missing. Setting a view is
 * therefore how the serialized fields get filled from plain text.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class AplicacaoCigRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    [JsonPropertyName("response")]
    public List<RennotiaAplicacaoCigModel> AplicacaoCig { get; set; }
}

public class RennotiaAplicacaoCigModel
{
    [JsonPropertyName("cr093AplicacaoId")]
    [Column("ID_APLICACAO_CIG")]
    public string IdAplicacaoCig { get; set; }

    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("REVENDA")]
    public int Revenda { get; set; }

    [JsonPropertyName("statusCode")]
    [Column("SITUACAO")]
    public string Situacao { get; set; }

    [JsonPropertyName("cr093NovaColuna")]
    [Column("DESCRICAO")]
    public string Descricao { get; set; }

    [JsonPropertyName("cr093CodAplicacao")]
    [Column("CODIGO")]
    public string Codigo { get; set; }

    [JsonPropertyName("createdOn")]
    [Column("DATA_CRIACAO")]
    public DateTime? DataCriacao { get; set; }

    [Column("DATA_IMPORTACAO")]
    public DateTime? DataImportacao { get; set; }
}

/// <summary>
/// The reply envelope holds a single payload object rather than a list. It is read with Newtonsoft,
/// and its status is typed as ServiceResponseCode.
/// </summary>
public class AplicacaoCigResponse
{
    [JsonProperty(PropertyName = "statusCode")]
    public ServiceResponseCode StatusCode { get; set; }

    [JsonProperty(PropertyName = "processStatus")]
    public string ProcessStatus { get; set; }

    [JsonProperty(PropertyName = "response")]
    public RennotiaAplicacaoCigPostModel Response { get; set; }
}

public class RennotiaAplicacaoCigPostModel
{
    [JsonProperty(PropertyName = "cr093Chassi")]
    public string Chassi { get; set; }

    /// <summary>
    /// The getter writes DataInicioGarantia with milliseconds followed by a literal Z, so a value
    /// with 250 milliseconds ends in ".250Z". The setter accepts only text in exactly that shape,
    /// parsed with the invariant culture. Blank or non-matching text leaves DataInicioGarantia
    /// unchanged and throws nothing.
    /// </summary>
    [JsonProperty(PropertyName = "cr093DataDeInicioCIG")]
    public string DataDeInicio
    {
        get => DataInicioGarantia?.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        set
        {
            if (!String.IsNullOrWhiteSpace(value) &&
                DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture,
                             System.Globalization.DateTimeStyles.None, out var dateTime)
            )
                DataInicioGarantia = dateTime;
        }
    }

    /// <summary>
    /// This and the ignored members below are left out of Newtonsoft output. Local values and
    /// string views live here, and their data reaches the wire only through the attributed
    /// properties.
    /// </summary>
    [JsonIgnore]
    public string Status { get; set; }

    [JsonIgnore]
    public int NumeroCig { get; set; }

    [JsonIgnore]
    public int? NumeroDaTransmissao { get; set; }

    [JsonIgnore]
    public DateTime? DataInicioGarantia { get; set; }


    /// <summary>
    /// A blank value clears CigRennotia to null, unlike the reference setters below, which store
    /// Guid.Empty. An invalid non-empty value throws.
    /// </summary>
    [JsonIgnore]
    public string CigRennotiaString { get => CigRennotia?.ToString();
        set
        {
            if (!String.IsNullOrWhiteSpace(value))
                CigRennotia = new(value);
            else
                CigRennotia = null;
        }
    }
    /// <summary>
    /// When null it is still written as a JSON null under Newtonsoft's default settings.
    /// </summary>
    [JsonProperty(PropertyName = "cr093CIGId")]
    public Guid? CigRennotia { get; set; }


    /// <summary>
    /// The getter returns null when Aplicacao is null, and an empty string when Aplicacao exists
    /// but its nullable Id has no value. The setter creates Aplicacao if needed and parses the
    /// text, throwing if it is malformed. A blank value stores Guid.Empty and never null, so the
    /// reference is then sent as an object with that Id and a null name.
    /// </summary>
    [JsonIgnore]
    public string AplicacaoId { get => Aplicacao?.Id.ToString();
        set
        {
            if (Aplicacao == null)
                Aplicacao = new();
            if (!String.IsNullOrWhiteSpace(value))
                Aplicacao.Id = new(value);
            else
                Aplicacao.Id = Guid.Empty;
       }
    }
    [JsonProperty(PropertyName = "cr093AplicacaoCIG")]
    public AplicacaoCigReferencia Aplicacao { get; set; }


    /// <summary>
    /// Follows the same rules as AplicacaoId, applied to Implemento.
    /// </summary>
    [JsonIgnore]
    public string ImplementoId { get => Implemento?.Id.ToString();
        set
        {
            if (Implemento == null)
                Implemento = new();
            if (!String.IsNullOrWhiteSpace(value))
                Implemento.Id = new(value);
            else
                Implemento.Id = Guid.Empty;
       }
    }
    [JsonProperty(PropertyName = "cr093Implemento")]
    public AplicacaoCigReferencia Implemento { get; set; }


    /// <summary>
    /// Follows the same rules as AplicacaoId, applied to SegmentoDeMercado.
    /// </summary>
    [JsonIgnore]
    public string SegmentoDeMercadoId { get => SegmentoDeMercado?.Id.ToString();
        set
        {
            if (SegmentoDeMercado == null)
                SegmentoDeMercado = new();
            if (!String.IsNullOrWhiteSpace(value))
                SegmentoDeMercado.Id = new(value);
            else
                SegmentoDeMercado.Id = Guid.Empty;
       }
    }
    [JsonProperty(PropertyName = "cr093SegmentoDeMercado")]
    public AplicacaoCigReferencia SegmentoDeMercado { get; set; }


    /// <summary>
    /// Follows the same rules as AplicacaoId, applied to Severidade.
    /// </summary>
    [JsonIgnore]
    public string SeveridadeId { get => Severidade?.Id.ToString();
        set
        {
            if (Severidade == null)
                Severidade = new();
            if (!String.IsNullOrWhiteSpace(value))
                Severidade.Id = new(value);
            else
                Severidade.Id = Guid.Empty;
       }
    }
    [JsonProperty(PropertyName = "cr093Severidade")]
    public AplicacaoCigReferencia Severidade { get; set; }


    /// <summary>
    /// Follows the same rules as AplicacaoId, applied to TipoDeUso.
    /// </summary>
    [JsonIgnore]
    public string TipoDeUsoId { get => TipoDeUso?.Id.ToString();
        set
        {
            if (TipoDeUso == null)
                TipoDeUso = new();
            if (!String.IsNullOrWhiteSpace(value))
                TipoDeUso.Id = new(value);
            else
                TipoDeUso.Id = Guid.Empty;
       }
    }
    [JsonProperty(PropertyName = "cr093TipoDeUso")]
    public AplicacaoCigReferencia TipoDeUso { get; set; }
}

/// <summary>
/// Id is nullable here, although the string setters above always leave it set. Name is filled only
/// by deserialization.
/// </summary>
public class AplicacaoCigReferencia
{
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }

    [JsonProperty(PropertyName = "id")]
    public Guid? Id { get; set; }
}

/*
 * Describes one vehicle model as it arrives in JSON. Json.NET maps each snake_case key onto a
 * property. The nested "fuel" and "vehicle_type" objects land in Combustivel and TipoVeiculo, and
 * the payload gives each only a name. No logic runs, and keys absent from the payload leave their
 * property at its default.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ModelosVeiculos
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "brand")]
        public string Marca { get; set; }

        [JsonProperty(PropertyName = "molicar_code")]
        public string CodigoMolicar { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Versao { get; set; }

        [JsonProperty(PropertyName = "year_end")]
        public int AnosFinal { get; set; }

        [JsonProperty(PropertyName = "year_start")]
        public int AnosComeco { get; set; }

        /// <summary>
        /// In the payload the fuel is an object rather than a string, so its name is read as
        /// Gasolina.Nome. Gasolina stays null when the key is missing.
        /// </summary>
        [JsonProperty(PropertyName = "fuel")]
        public Combustivel Gasolina { get; set; }

        [JsonProperty(PropertyName = "active")]
        public bool Ativo { get; set; }

        /// <summary>
        /// Nullable, so a null or absent price stays null instead of becoming 0. The number is
        /// stored as given with no scaling: 12345 reads back as 12345.0.
        /// </summary>
        [JsonProperty(PropertyName = "public_price_cents")]
        public double? PrecoPublicCents { get; set; }

        [JsonProperty(PropertyName = "public_price_as_string")]
        public string PrecoPublicoString { get; set; }

        [JsonProperty(PropertyName = "vehicle_type")]
        public TipoVeiculo TipoVeiculo { get; set; }

        [JsonProperty(PropertyName = "publish")]
        public bool Publicado { get; set; }

        [JsonProperty(PropertyName = "fipe_code")]
        public string CodigoFipe { get; set; }
    }

    public class Combustivel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }
    }

    /// <summary>
    /// The constants are static, so Json.NET does not read or write them under its default
    /// settings; only Nome travels in the payload.
    /// </summary>
    public class TipoVeiculo
    {
        /// <summary>
        /// New/used filter codes of the stock queries; numbered as EnumNovoUsado (Novo 0, Usado 1).
        /// </summary>
        public const int Novo = 0;
        public const int Usado = 1;

        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }
    }
}

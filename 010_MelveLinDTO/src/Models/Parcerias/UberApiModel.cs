/*
 * Shapes the JSON exchanged with the Uber guest-trip API and with the call-centre screens built on
 * it. Guest, location, driver, vehicle and product types nest inside trip requests, trip details
 * and estimate responses. Their snake_case property names match the API fields, so a serialiser
 * maps them directly. The webhook and call-centre models use PascalCase and carry Empresa, Revenda
 * and Contato keys that tie a trip to local records. The Mock types hold run, driver and location
 * data for mock runs. No type here contains logic.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Has no members beyond an explicit parameterless constructor.
    /// </summary>
    public class UberApiModel
    {
        public UberApiModel() { }
    }

    /// <summary>
    /// The same shape appears in requests and in both trip responses, so it carries the guest that
    /// was sent as well as the guest the API returns.
    /// </summary>
    public class UberGuestModel
    {
        public string guest_id { get; set; } // Caso seja informado, não é necessário informar os demais dados
        public string email { get; set; } // Obrigatório se guest_id não for informado
        public string first_name { get; set; } // Obrigatório se guest_id não for informado
        public string last_name { get; set; } // Obrigatório se guest_id não for informado
        public string phone_number { get; set; } // Obrigatório se guest_id não for informado
        public string locale { get; set; } // Obrigatório se guest_id não for informado
    }

    /// <summary>
    /// Immediate reply to a trip request. eta is nullable, so a missing value deserialises as null
    /// rather than 0.
    /// </summary>
    public class UberGuestTripResponseModel
    {
        public UberGuestModel guest { get; set; }
        public string product_id { get; set; }
        public string request_id { get; set; }
        public string status { get; set; }
        public int? eta { get; set; }
    }

    /// <summary>
    /// Body of a guest trip request. The coordinates are non-nullable decimals, so any left unset
    /// serialise as 0. fare_id links the request to a quote from UberFareEstimateModel.
    /// </summary>
    public class UberGuestTripRequestModel
    {
        public UberGuestModel guest { get; set; }
        public string product_id { get; set; }
        public string fare_id { get; set; }
        public string expense_memo { get; set; }
        public decimal start_latitude { get; set; }
        public decimal start_longitude { get; set; } 
        public decimal end_latitude { get; set; } 
        public decimal end_longitude { get; set; }
    }

    /// <summary>
    /// Full state of one trip. Its nullable numbers and times let absent fields deserialise as null
    /// instead of zero.
    /// </summary>
    public class UberGuestTripDetailsResponseModel
    {
        public string request_id { get; set; }
        public string status { get; set; }
        public UberGuestModel guest { get; set; }
        public UberDriverModel driver { get; set; }
        public UberVehicleModel vehicle { get; set; }
        public UberLocalizacaoModel location { get; set; }
        public UberLocalizacaoDetalhadaModel pickup { get; set; }
        public UberLocalizacaoDetalhadaModel destination { get; set; }
        /// <summary>
        /// request_time, begin_trip_time and dropoff_time arrive as whole numbers rather than
        /// DateTime, so any conversion to dates happens outside this type.
        /// </summary>
        public long? request_time { get; set; }
        public long? begin_trip_time { get; set; }
        public long? dropoff_time { get; set; }
        public string client_fare { get; set; }
        public string expense_memo { get; set; }
        public string requester_uuid { get; set; }
        public string requester_name { get; set; }
        public decimal? trip_distance_miles { get; set; }
        public int? trip_duration_seconds { get; set; }
        /// <summary>
        /// Each waypoint reuses the latitude/longitude base and adds a type string.
        /// </summary>
        public List<UberLocalizacaoIntermediariaModel> waypoints { get; set; }
        public string location_uuid { get; set; }
        public string currency_code { get; set; }
        public string client_fare_without_tip { get; set; }
        public bool? can_tip { get; set; }
        /// <summary>
        /// client_fare and client_fare_without_tip are display text, while client_fare_numeric
        /// carries the fare as a nullable decimal.
        /// </summary>
        public decimal? client_fare_numeric { get; set; }
        public UberLocalizacaoModel trip_end_location { get; set; }
        public UberProductModel product { get; set; }
        public string rider_tracking_url { get; set; }
    }

    public class UberProductModel
    {
        public string product_id { get; set; }
        public string display_name { get; set; }
    }

    public class UberDriverModel
    {
        public string name { get; set; }
        /// <summary>
        /// rating is a non-nullable decimal, so a missing rating reads as 0.
        /// </summary>
        public decimal rating { get; set; }
        public string picture_url { get; set; }
        public string sms_number { get; set; }
        public string phone_number { get; set; }
    }

    public class UberVehicleModel
    {
        public string make { get; set; }
        public string model { get; set; }
        public string picture_url { get; set; }
        public string license_plate { get; set; }
        public string vehicle_color_name { get; set; }
    }

    /// <summary>
    /// Base coordinate pair. The intermediate and detailed subclasses add a type or address fields,
    /// so either one can be passed wherever this type is expected.
    /// </summary>
    public class UberLocalizacaoModel
    {
        public decimal latitude { get; set; }
        public decimal longitude { get; set; }
    }

    public class UberLocalizacaoIntermediariaModel : UberLocalizacaoModel
    {
        public string type { get; set; }
    }

    public class UberLocalizacaoDetalhadaModel : UberLocalizacaoModel
    {
        public string address { get; set; }
        public string timezone { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
    }

    /// <summary>
    /// Estimate request body that carries only the pickup and dropoff points.
    /// </summary>
    public class UberSolicitarEstimativaModel
    {
        public UberLocalizacaoModel pickup { get; set; }
        public UberLocalizacaoModel dropoff { get; set; }
    }

    /// <summary>
    /// Reply to a state change request, made of a code and a message.
    /// </summary>
    public class UberStateChangeResponseModel
    {
        public string code { get; set; }
        public string message { get; set; }
    }

    // ESTRUTURA DE RESPOSTA

    public class UberEstimateModel
    {
        /// <summary>
        /// display is preformatted text, while low_estimate and high_estimate give the numeric
        /// range in currency_code.
        /// </summary>
        public string display { get; set; }
        public decimal low_estimate { get; set; }
        public decimal high_estimate { get; set; }
        public string currency_code { get; set; }
    }

    /// <summary>
    /// distance_unit names the unit of distance_estimate, because the number alone carries none.
    /// duration_estimate is an integer.
    /// </summary>
    public class UberTripEstimateModel
    {
        public decimal distance_estimate { get; set; }
        public string distance_unit { get; set; }
        public int duration_estimate { get; set; }
    }

    /// <summary>
    /// A fare quote. Its fare_id is what UberGuestTripRequestModel.fare_id takes, and expires_at is
    /// held as a long.
    /// </summary>
    public class UberFareEstimateModel
    {
        public decimal value { get; set; }
        public string fare_id { get; set; }
        public string currency_code { get; set; }
        public string display { get; set; }
        public long expires_at { get; set; }
    }

    /// <summary>
    /// Combines the price range, the trip distance and duration, and the fare quote for one
    /// product. fare_id appears both here and inside fare.
    /// </summary>
    public class UberEstimateInfoModel
    {
        public UberEstimateModel estimate { get; set; }
        public UberTripEstimateModel trip { get; set; }
        public UberFareEstimateModel fare { get; set; }
        public string fare_id { get; set; }
        public int pickup_estimate { get; set; }
    }

    public class UberProductInfoModel
    {
        public string description { get; set; }
        public string display_name { get; set; }
        public string parent_product_type_id { get; set; }
        public string product_id { get; set; }
        public string short_description { get; set; }
    }

    /// <summary>
    /// Pairs one product with its estimate.
    /// </summary>
    public class UberProductEstimateInfoModel
    {
        public UberEstimateInfoModel estimate_info { get; set; }
        public UberProductInfoModel product { get; set; }
    }

    /// <summary>
    /// Top level of the estimates response. etas_unavailable and fares_unavailable are flags sent
    /// alongside the product_estimates list.
    /// </summary>
    public class UberProductEstimateResponseModel
    {
        public bool etas_unavailable { get; set; }
        public bool fares_unavailable { get; set; }
        public List<UberProductEstimateInfoModel> product_estimates { get; set; }
    }

    /// <summary>
    /// Trip update in local terms. Empresa, Revenda, Contato and Corrida are the same keys as in
    /// CacUberTripBaseModel. DtaSolicitacao is required, while the start and end dates are
    /// nullable.
    /// </summary>
    public class UberWebhookTripUpdateModel
    {
        public string Cnp { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Corrida { get; set; }
        public string EventoUuid { get; set; }
        public DateTime DtaSolicitacao { get; set; }
        public DateTime? DtaInicioCorrida { get; set; }
        public DateTime? DtaFimCorrida { get; set; }
        public string Status { get; set; }
        public string UrlReferencia { get; set; }
        public string UrlPublica { get; set; }
        public string UrlPrivada { get; set; }
    }

    /// <summary>
    /// An address suggestion whose latitude and longitude arrive as strings, unlike the decimal
    /// coordinates elsewhere, so they must be parsed before they can fill an UberLocalizacaoModel.
    /// </summary>
    public class UberAddressAutocompleteModel
    {
        public string name { get; set; }
        public string address_line_1 { get; set; }
        public string address_line_2 { get; set; }
        public string full_address { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }

    /// <summary>
    /// Wraps the list of address suggestions under an addresses property.
    /// </summary>
    public class UberAddressAutocompleteListModel
    {
        public List<UberAddressAutocompleteModel> addresses { get; set; }
    }

    // MOCK
    public class UberMockModel
    {
        /// <summary>
        /// run_id identifies a mock run. UberMockDriversModel and UberMockDriverStateModel carry
        /// the same id to refer to that run's drivers.
        /// </summary>
        public string run_id { get; set; }
    }

    public class UberMockDriversModel
    {
        public string run_id { get; set; }
        public List<string> driver_ids { get; set; }
    }

    /// <summary>
    /// Refers to the state of one driver within one run.
    /// </summary>
    public class UberMockDriverStateModel
    {
        public string run_id { get; set; }
        public string driver_id { get; set; }
        public string driver_state { get; set; }
    }

    /// <summary>
    /// Body for creating a mock run: driver positions, pickup and dropoff points, and a
    /// parent_product_type_id of the same kind found in UberProductInfoModel.
    /// </summary>
    public class UberCriaMockModel
    {
        public List<UberLocalizacaoModel> driver_locations { get; set; }
        public UberLocalizacaoModel pickup_location { get; set; }
        public UberLocalizacaoModel dropoff_location { get; set; }
        public string parent_product_type_id { get; set; }
    }

    // NOVOS MODELS CENTRAL DE CHAMADAS

    public class UberModel
    {
        /// <summary>
        /// Call-centre view of a trip request. Empresa, Revenda and Contato tie it to the call,
        /// ParametrosRequisicao holds the passenger and route, and EnderecosSugeridos lists
        /// candidate addresses.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public UberRequestModel ParametrosRequisicao { get; set; }
        public List<UberLocalizacaoResponseModel> EnderecosSugeridos { get; set; }
    }

    /// <summary>
    /// Client contact data used for suggestions: two emails plus an EmailPreferencial code, the
    /// phone split into country code, area code and number, and delivery and billing addresses.
    /// Every optional part is nullable.
    /// </summary>
    public class UberConsultaSugestaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string EmailCasa { get; set; }
        public string EmailTrabalho { get; set; }
        public int? EmailPreferencial { get; set; }
        public int? CodigoPais { get; set; }
        public int? CodigoDdd { get; set; }
        public long? Celular { get; set; }
        public string LogradouroEntrega { get; set; }
        public string LogradouroCobranca { get; set; }
        public int? NumeroEntrega { get; set; }
        public int? NumeroCobranca { get; set; }
        public string MunicipioEntrega { get; set; }
        public string MunicipioCobranca { get; set; }
    }

    /// <summary>
    /// Passenger and route for a request. The phone is split into the numbers CodigoPais, CodigoDdd
    /// and Celular, for example 1, 23 and 45678901, so leading zeros are not kept.
    /// </summary>
    public class UberRequestModel
    {
        public string NomePassageiro { get; set; }
        public string Email { get; set; }
        public int CodigoPais { get; set; }
        public int CodigoDdd { get; set; }
        public long Celular { get; set; }
        public string CodigoLinguagem { get; set; }
        public UberLocalizacaoRequestModel EnderecoOrigem { get; set; }
        public UberLocalizacaoRequestModel EnderecoDestino { get; set; }
    }

    public class UberLocalizacaoRequestModel
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }

    /// <summary>
    /// Holds up to three optional coordinate pairs, and unused slots stay null.
    /// </summary>
    public class UberLocalizacaoHistoricoModel
    {
        public decimal? Latitude1 { get; set; }
        public decimal? Longitude1 { get; set; }
        public decimal? Latitude2 { get; set; }
        public decimal? Longitude2 { get; set; }
        public decimal? Latitude3 { get; set; }
        public decimal? Longitude3 { get; set; }
    }

    /// <summary>
    /// A suggested address with optional coordinates. EnderecoRevenda is a nullable flag that marks
    /// whether the address belongs to the Revenda.
    /// </summary>
    public class UberLocalizacaoResponseModel
    {
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string Endereco { get; set; }
        public bool? EnderecoRevenda { get; set; }
    }
}

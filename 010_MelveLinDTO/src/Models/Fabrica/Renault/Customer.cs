/*
 * Plain data contracts for customer records, serialized and read with Newtonsoft.Json. The only
 * behaviour is in the JSON attributes and in which properties are nullable. CustomerRequest
 * carries a record under fixed lowercase wire names, and CustomerDtoMessage holds the same kind of
 * data under its default property names. Reads come back nested: CustomerGetResponseMessage holds
 * CustomerGetResponse entries, and each of those holds an UpdatedInformation and a Received
 * record. Results and failures are wrapped in ResponseSuccessDefault<T> or in
 * ResponseErrorDefault, which nests Error and ErrorMessage. No type holds shared state, and
 * RequestBase is the only type that requires a value when it is built.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Untyped envelope that puts any payload under a single Data property, so one wrapper serves
    /// every request body.
    /// </summary>
    public class RequestBase
    {
        /// <summary>
        /// This is the only constructor, so the payload must be given when the wrapper is created.
        /// A null argument is stored as it is, and Newtonsoft writes it as a JSON null.
        /// </summary>
        public RequestBase(object data)
        {
            Data = data;
        }

        /// <summary>
        /// Typed as object, so Newtonsoft serializes whatever runtime type was passed in. Reading
        /// it back gives a JObject or another JToken, not the original type.
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// Every property has an explicit JsonProperty name, so the C# names can change without
    /// changing the default wire names. Renaming a JsonProperty string changes the contract itself.
    /// </summary>
    public class CustomerRequest
    {
        [Newtonsoft.Json.JsonProperty("codeDealer")]
        public string CodeDealer { get; set; }
        [Newtonsoft.Json.JsonProperty("dateExtraction")]
        public DateTime? DateExtraction { get; set; }
        [Newtonsoft.Json.JsonProperty("dateCreate")]
        public DateTime? DateCreate { get; set; }
        [Newtonsoft.Json.JsonProperty("dateUpdate")]
        public DateTime? DateUpdate { get; set; }
        [Newtonsoft.Json.JsonProperty("codeDocDealer")]
        public string CodeDocDealer { get; set; }
        [Newtonsoft.Json.JsonProperty("codeDocDealerBranch")]
        public string CodeDocDealerBranch { get; set; }
        [Newtonsoft.Json.JsonProperty("codeBrand")]
        public string CodeBrand { get; set; }
        [Newtonsoft.Json.JsonProperty("cpf")]
        public string Cpf { get; set; }
        [Newtonsoft.Json.JsonProperty("cnpj")]
        public string Cnpj { get; set; }
        [Newtonsoft.Json.JsonProperty("nomcliente")]
        public string Nomcliente { get; set; }
        [Newtonsoft.Json.JsonProperty("tipovia")]
        public string Tipovia { get; set; }
        [Newtonsoft.Json.JsonProperty("nomevia")]
        public string Nomevia { get; set; }
        [Newtonsoft.Json.JsonProperty("numerovia")]
        public string Numerovia { get; set; }
        [Newtonsoft.Json.JsonProperty("complemento")]
        public string Complemento { get; set; }
        [Newtonsoft.Json.JsonProperty("bairro")]
        public string Bairro { get; set; }
        [Newtonsoft.Json.JsonProperty("cidade")]
        public string Cidade { get; set; }
        [Newtonsoft.Json.JsonProperty("cep")]
        public string Cep { get; set; }
        [Newtonsoft.Json.JsonProperty("estado")]
        public string Estado { get; set; }
        [Newtonsoft.Json.JsonProperty("paisresidencia")]
        public string Paisresidencia { get; set; }
        [Newtonsoft.Json.JsonProperty("estadocivil")]
        public string Estadocivil { get; set; }
        [Newtonsoft.Json.JsonProperty("sexo")]
        public string Sexo { get; set; }
        [Newtonsoft.Json.JsonProperty("datanascimento")]
        public DateTime? Datanascimento { get; set; }
        [Newtonsoft.Json.JsonProperty("tipocliente")]
        public string Tipocliente { get; set; }
        [Newtonsoft.Json.JsonProperty("rg")]
        public string Rg { get; set; }
        [Newtonsoft.Json.JsonProperty("ie")]
        public string Ie { get; set; }
        [Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; }
        [Newtonsoft.Json.JsonProperty("foneresi")]
        public string Foneresi { get; set; }
        [Newtonsoft.Json.JsonProperty("fonecel")]
        public string Fonecel { get; set; }
        [Newtonsoft.Json.JsonProperty("fonecom")]
        public string Fonecom { get; set; }
        [Newtonsoft.Json.JsonProperty("ocupacao")]
        public string Ocupacao { get; set; }
        [Newtonsoft.Json.JsonProperty("numfilhos")]
        public string Numfilhos { get; set; }
        [Newtonsoft.Json.JsonProperty("hobby")]
        public string Hobby { get; set; }
        [Newtonsoft.Json.JsonProperty("salario")]
        public string Salario { get; set; }
        [Newtonsoft.Json.JsonProperty("grauinstru")]
        public string Grauinstru { get; set; }
        [Newtonsoft.Json.JsonProperty("clientepj")]
        public string Clientepj { get; set; }
        [Newtonsoft.Json.JsonProperty("ramoatividade")]
        public string Ramoatividade { get; set; }
        [Newtonsoft.Json.JsonProperty("numefeti")]
        public string Numefeti { get; set; }
        [Newtonsoft.Json.JsonProperty("faturamento")]
        public string Faturamento { get; set; }
        [Newtonsoft.Json.JsonProperty("tipofrota")]
        public string Tipofrota { get; set; }
        [Newtonsoft.Json.JsonProperty("tamfrota")]
        public string Tamfrota { get; set; }
        [Newtonsoft.Json.JsonProperty("perfrota")]
        public string Perfrota { get; set; }
        [Newtonsoft.Json.JsonProperty("anoconst")]
        public string Anoconst { get; set; }
        [Newtonsoft.Json.JsonProperty("optinout")]
        public string Optinout { get; set; }
        [Newtonsoft.Json.JsonProperty("dateopt")]
        public DateTime? Dateopt { get; set; }
        [Newtonsoft.Json.JsonProperty("assopt")]
        public string Assopt { get; set; }
        [Newtonsoft.Json.JsonProperty("optfinalidade")]
        public List<int> Optfinalidade { get; set; }
        [Newtonsoft.Json.JsonProperty("optcanal")]
        public List<int> Optcanal { get; set; }
        [Newtonsoft.Json.JsonProperty("optcanalIn")]
        public int OptcanalIn { get; set; }
        [Newtonsoft.Json.JsonProperty("lastinterationType")]
        public int LastinterationType { get; set; }
        [Newtonsoft.Json.JsonProperty("lastinterationDate")]
        public DateTime? LastinterationDate { get; set; }
    }

    /// <summary>
    /// Has no JsonProperty names except on Cep, so the other properties use their C# names on the
    /// wire. Several names differ from CustomerRequest (for example FoneResidencial against
    /// Foneresi, or GrauInstrucao against Grauinstru), so copying values between the two by
    /// matching names would miss those fields.
    /// </summary>
    public class CustomerDtoMessage
    {
        public string Assopt { get; set; }
        public string CodeBrand { get; set; }
        public string CodeDealer { get; set; }
        public string CodeDocDealer { get; set; }
        public string CodeDocDealerBranch { get; set; }
        public int OptCanalIn { get; set; }
        public string Cpf { get; set; }
        /// <summary>
        /// DataNascimento is a string here but a DateTime? in CustomerRequest and Received. Its
        /// text format is whatever the code that fills it writes.
        /// </summary>
        public string DataNascimento { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateExtraction { get; set; }
        public DateTime? DateOpt { get; set; }
        public DateTime? DateUpdate { get; set; }
        public string Email { get; set; }
        public int LastInterationType { get; set; }
        public DateTime? LastInterationDate { get; set; }
        public string NomCliente { get; set; }
        public List<int> OptCanal { get; set; }
        public List<int> OptFinalidade { get; set; }
        public string OptInOut { get; set; }
        public string Anoconst { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        /// <summary>
        /// The only property renamed and dropped when null: it is written as "CEP", and left out
        /// entirely if null. Every other null property in this class is still written as an
        /// explicit JSON null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CEP", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Cep { get; set; }
        public string ClientePj { get; set; }
        public string Cnpj { get; set; }
        public string Complemento { get; set; }
        public string Estado { get; set; }
        public string EstadoCivil { get; set; }
        public string Faturamento { get; set; }
        public string FoneResidencial { get; set; }
        public string FoneCelular { get; set; }
        public string FoneComercial { get; set; }
        public string GrauInstrucao { get; set; }
        public string Hobby { get; set; }
        public string Ie { get; set; }
        public string NomeVia { get; set; }
        public string NumEfetivos { get; set; }
        public string NumeroVia { get; set; }
        public string NumFilhos { get; set; }
        public string Ocupacao { get; set; }
        public string PaisResidencia { get; set; }
        public string PerfilFrota { get; set; }
        public string RamoAtividade { get; set; }
        public string Rg { get; set; }
        public string Salario { get; set; }
        public string Sexo { get; set; }
        public string TamFrota { get; set; }
        public string TipoCliente { get; set; }
        public string TipoFrota { get; set; }
        public string TipoVia { get; set; }
    }

    /// <summary>
    /// Status envelope with two message identifiers, an int MessageId and a string MessageId2. No
    /// attributes are set, so the names and null handling follow the serializer settings in use.
    /// </summary>
    public class ResponseDto
    {
        public string MessageDescription { get; set; }
        public int MessageId { get; set; }
        public string MessageId2 { get; set; }
        public int ReturnCode { get; set; }
        public bool Success { get; set; }
    }

    /// <summary>
    /// Keeps a response body as an unparsed string. Turning it into a typed shape such as
    /// CustomerGetResponseMessage has to be done separately.
    /// </summary>
    public class CustomerGetDtoResponse
    {
        public string Body { get; set; }
    }

    /// <summary>
    /// Echo of a customer record in a read result. Unlike CustomerRequest, its dates are
    /// non-nullable DateTime, so an absent date reads as DateTime.MinValue and an explicit JSON
    /// null fails to deserialize.
    /// </summary>
    public class Received
    {
        public string CodeDealer { get; set; }
        public DateTime DateExtraction { get; set; }
        public DateTime DateCreate { get; set; }
        public DateTime DateUpdate { get; set; }
        public string CodeDocDealer { get; set; }
        public string CodeDocDealerBranch { get; set; }
        public string CodeBrand { get; set; }
        public string Cpf { get; set; }
        public string Cnpj { get; set; }
        public string Nomcliente { get; set; }
        public string Tipovia { get; set; }
        public string Nomevia { get; set; }
        public string Numerovia { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Cep { get; set; }
        public string Estado { get; set; }
        public string Paisresidencia { get; set; }
        public string Estadocivil { get; set; }
        public string Sexo { get; set; }
        public DateTime Datanascimento { get; set; }
        public string Tipocliente { get; set; }
        public string Rg { get; set; }
        public string Ie { get; set; }
        public string Email { get; set; }
        public string Foneresi { get; set; }
        public string Fonecel { get; set; }
        public string Fonecom { get; set; }
        public string Ocupacao { get; set; }
        public string Numfilhos { get; set; }
        public string Hobby { get; set; }
        public string Salario { get; set; }
        public string Grauinstru { get; set; }
        public string Clientepj { get; set; }
        public string Ramoatividade { get; set; }
        public string Numefeti { get; set; }
        public string Faturamento { get; set; }
        public string Tipofrota { get; set; }
        public string Tamfrota { get; set; }
        public string Perfrota { get; set; }
        public string Anoconst { get; set; }
        public string Optinout { get; set; }
        public DateTime Dateopt { get; set; }
        public string Assopt { get; set; }
        /// <summary>
        /// The list fields stay null when absent, while OptcanalIn and LastinterationType default
        /// to 0.
        /// </summary>
        public List<int> Optfinalidade { get; set; }
        public List<int> Optcanal { get; set; }
        public int OptcanalIn { get; set; }
        public int LastinterationType { get; set; }
        public DateTime LastinterationDate { get; set; }
    }


    /// <summary>
    /// One entry of a read result: the applied values in UpdatedInformation, the record as received
    /// in Received, and the fields that were not updated.
    /// </summary>
    public class CustomerGetResponse
    {
        public UpdatedInformation UpdatedInformation { get; set; }
        /// <summary>
        /// NotUpdatedField and NotUpdatedDescription are independent lists. Nothing in this type
        /// guarantees they have the same length or that entries at the same index belong together.
        /// </summary>
        public List<string> NotUpdatedField { get; set; }
        public List<string> NotUpdatedDescription { get; set; }
        public Received Received { get; set; }
    }

    /// <summary>
    /// Top-level read result. It pairs the list of per-record entries with a Pagination value, and
    /// either can be null if the JSON omits it.
    /// </summary>
    public class CustomerGetResponseMessage
    {
        public List<CustomerGetResponse> Data { get; set; }
        public Pagination Pagination { get; set; }
    }

    /// <summary>
    /// Same fields as CustomerRequest, but with default names and with Datanascimento as a string.
    /// Newtonsoft matches property names without regard to case when reading, so TipoVia still
    /// binds to "tipovia". When writing, it emits "TipoVia" as spelled here.
    /// </summary>
    public class UpdatedInformation
    {
        public string CodeDealer { get; set; }
        public string Cpf { get; set; }
        public string Nomcliente { get; set; }
        public string Email { get; set; }
        public string CodeDocDealerBranch { get; set; }
        public DateTime? DateCreate { get; set; }
        public DateTime? DateUpdate { get; set; }
        public string Cnpj { get; set; }
        public string Nomevia { get; set; }
        public string Numerovia { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Cep { get; set; }
        public string Estado { get; set; }
        public string Paisresidencia { get; set; }
        public string Estadocivil { get; set; }
        public string Sexo { get; set; }
        public string Datanascimento { get; set; }
        public string Rg { get; set; }
        public string Foneresi { get; set; }
        public string Fonecel { get; set; }
        public string Fonecom { get; set; }
        public string Numfilhos { get; set; }
        public string Grauinstru { get; set; }
        public string Ramoatividade { get; set; }
        public List<int> Optcanal { get; set; }
        public DateTime? DateExtraction { get; set; }
        public string CodeDocDealer { get; set; }
        public string CodeBrand { get; set; }
        public string TipoVia { get; set; }
        public string Tipocliente { get; set; }
        public string Ie { get; set; }
        public string Ocupacao { get; set; }
        public string Hobby { get; set; }
        public string Salario { get; set; }
        public string Clientepj { get; set; }
        public string Numefeti { get; set; }
        public string Faturamento { get; set; }
        public string Tipofrota { get; set; }
        public string Tamfrota { get; set; }
        public string Perfrota { get; set; }
        public string Anoconst { get; set; }
        public string Optinout { get; set; }
        public DateTime? Dateopt { get; set; }
        public string Assopt { get; set; }
        public List<int> Optfinalidade { get; set; }
        /// <summary>
        /// OptcanalIn and LastinterationType are non-nullable, unlike the DateTime? fields around
        /// them, so a missing value reads as 0.
        /// </summary>
        public int OptcanalIn { get; set; }
        public int LastinterationType { get; set; }
        public DateTime? LastinterationDate { get; set; }
    }


    /// <summary>
    /// Acknowledgement with the same Status, Bir, Interface, Id and Timestamp shape that
    /// ErrorMessage uses. Timestamp is kept as a string, so it is not parsed.
    /// </summary>
    public class PostResponse
    {
        /// <summary>
        /// Ignore drops Status from the output when it is null. The other properties are written
        /// even when null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Status { get; set; }
        public string Bir { get; set; }
        public string Interface { get; set; }
        public string Id { get; set; }
        public string Timestamp { get; set; }
    }

    /// <summary>
    /// Generic success wrapper whose payload type T is chosen by the caller, for example a
    /// PostResponse or a list of records.
    /// </summary>
    public class ResponseSuccessDefault<T>
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Status { get; set; }
        /// <summary>
        /// StatusCode is a non-nullable int, so the Ignore setting never applies to it. It is
        /// always written, including 0 when unset.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("statusCode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int StatusCode { get; set; }
        /// <summary>
        /// Message is left out only when it is null. A value-type T, such as int, is always written
        /// because it can never be null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("message", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public T Message { get; set; }
    }

    /// <summary>
    /// Error envelope holding any number of Error entries plus one reference string for the whole
    /// failure. Errors stays null if the JSON has no list.
    /// </summary>
    public class ResponseErrorDefault
    {
        public List<Error> Errors { get; set; }
        public string ErrorReference { get; set; }
    }

    /// <summary>
    /// One error entry, with a numeric code, a level string and a structured message.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// ErrorCode is a non-nullable int, so the Ignore setting has no effect and 0 is written
        /// when no code was set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("errorCode", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ErrorCode { get; set; }
        public ErrorMessage ErrorMessage { get; set; }
        public string ErrorLevel { get; set; }
    }

    /// <summary>
    /// Detailed error body, shaped like PostResponse plus the ErroList string list. The property is
    /// spelled ErroList, so that spelling is its default JSON name.
    /// </summary>
    public class ErrorMessage
    {
        [Newtonsoft.Json.JsonProperty("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Status { get; set; }
        public string Bir { get; set; }
        public string Interface { get; set; }
        public string Id { get; set; }
        public List<string> ErroList { get; set; }
        public string Timestamp { get; set; }
    }
}

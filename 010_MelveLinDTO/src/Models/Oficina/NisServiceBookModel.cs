/*
 * Defines the payloads exchanged with a service-book scheduling API and the local records kept
 * around them. InsertServiceBookRequest and NisTesteRequest wrap their body in a lowercase request
 * property, and NisStatusUpdateResponse and NisAgendamentoResponse wrap theirs in response, so the
 * JSON nesting follows those property names. NisStatusUpdateLog flattens a status request and its
 * reply into one row. ParamSBLogin holds the connection settings, while SbOptIn,
 * NisSbAtendimentoPosicao and NisSBDadosEmail carry per-contact consent flags, send state and
 * notification data.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.SisLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class NisServiceBookModel
    {
    }

    /// <summary>
    /// Pairs a numeric status code with the reply body kept as unparsed text.
    /// </summary>
    public class GenericAPIReturn
    {
        public int StatusCode { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds the user, password, base URL and e-mail as text. NisSbDMais and TimerIntegracao are
    /// plain ints with no unit fixed here.
    /// </summary>
    public class ParamSBLogin
    {
        public string UsuarioSB { get; set; }
        public string SenhaSB { get; set; }
        public string UrlSB { get; set; }
        public int NisSbDMais { get; set; }
        public string EmailSB { get; set; }
        public int TimerIntegracao { get; set; }
        public string TipoServicoSB { get; set; }
    }

    /// <summary>
    /// One row per status update: the request fields, then the reply header counts, then the reply
    /// message. RequestStatus is nullable so a request without a status can still be logged, while
    /// the reply ints stay 0 when nothing is mapped into them.
    /// </summary>
    public class NisStatusUpdateLog
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public DateTime DataInclusao { get; set; }

        //Request
        public string RequestIdAgendamento { get; set; }
        public int? RequestStatus { get; set; }
        public string RequestData { get; set; }
        public string RequestHora { get; set; }

        //ResponseHeader
        public int ResponseHeaderStatusCode { get; set; }
        public int ResponseHeaderQtdeTtl { get; set; }
        public int ResponseHeaderQtdeOk { get; set; }
        public int ResponseHeaderQtdeErros { get; set; }

        //ResponseMessage
        public int ResponseMessageNumRegistro { get; set; }
        public int ResponseMessageTpRetorno { get; set; }
        public int ResponseMessageCodMensagem { get; set; }
        public string ResponseMessageDecMensagem { get; set; }
    }

    /// <summary>
    /// Both properties share one shape, so a single class can read either error layout, and
    /// whichever key the reply lacks stays null after deserialization.
    /// </summary>
    public class NisRequestErro
    {
        public NisRequestErrorFault fault { get; set; }
        public NisRequestErrorFault error { get; set; }
    }

    public class NisRequestErrorFault
    {
        public int code { get; set; }
        public string message { get; set; }
        public string description { get; set; }
    }

    public class NisTesteRequest
    {
        public NisTesteRequestBody request { get; set; }
    }

    /// <summary>
    /// bir is an int here but a string in NisScheduleRequest and InsertServiceBookBody, so the same
    /// code goes out either as a JSON number or as a quoted string depending on the model.
    /// </summary>
    public class NisTesteRequestBody
    {
        public int bir { get; set; }
        public string idAgendamento { get; set; }
        public int status { get; set; }
        public string data { get; set; }
        public string hora { get; set; }
    }

    /// <summary>
    /// The Column attributes map the three keys to upper-case database column names. Status is the
    /// only member not marked Required. On the string members, Required also rejects empty or
    /// whitespace-only values. Data and Hora are text, so their format is not checked here. Status
    /// is text in this model, an int in NisTesteRequestBody and a nullable int in
    /// NisStatusUpdateLog.
    /// </summary>
    public class NisStatusUpdateRequest
    {
        [Required]
        [System.ComponentModel.DataAnnotations.Schema.Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.Schema.Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [System.ComponentModel.DataAnnotations.Schema.Column("CONTATO")]
        public int Contato { get; set; }

        [Required]
        public string Id_Agendamento { get; set; }
        public string Status { get; set; }
        [Required]
        public string Data { get; set; }
        [Required]
        public string Hora { get; set; }
    }

    public class NisStatusUpdateResponse
    {
        public NisStatusUpdateBody response { get; set; }
    }

    public class NisStatusUpdateBody
    {
        public NisStatusUpdateResponseHeader header { get; set; }
        public NisStatusUpdateResponseMessage message { get; set; }
    }

    /// <summary>
    /// Property names act as the JSON keys, so any reply key that doesn't match one leaves that int
    /// at 0.
    /// </summary>
    public class NisStatusUpdateResponseHeader
    {
        public int satus_Code { get; set; }
        public int qtde_Ttl { get; set; }
        public int qtde_Ok { get; set; }
        public int qtde_Erros { get; set; }
    }

    public class NisStatusUpdateResponseMessage
    {
        public int num_Registro { get; set; }
        public int tp_Retorno { get; set; }
        public int cod_Mensagem { get; set; }
        public string dec_Mensagem { get; set; }
    }

    public class Concessionaria
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NumeroDN { get; set; }
    }

    /// <summary>
    /// One service type with a list of service strings. The list stays null until it is set.
    /// </summary>
    public class ServicosRequest
    {
        public string Tipo { get; set; }
        public IList<string> Servicos { get; set; }
    }

    public class NisSbRequest
    {
        public int Codigo { get; set; }
        public int Codigo_Tipo { get; set; }
        public int Codigo_Sevico { get; set; }
        public string Tipo_Servico { get; set; }
        public string Servico_Requerido { get; set; }
        public int Categoria_Servico { get; set; }
    }

    /// <summary>
    /// days is nullable, so the request can omit it.
    /// </summary>
    public class NisScheduleRequest
    {
        public string bir { get; set; }
        public int? days { get; set; }
    }

    public class NisScheduleResponse
    {
        public string date { get; set; }
        public List<NisScheduleSlots> slots { get; set; }
    }

    /// <summary>
    /// Newtonsoft.Json ignores both totals: they are never written to JSON nor filled from it, so
    /// only code can set them.
    /// </summary>
    public class NisScheduleSlots
    {
        public string start { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int totalAgendamentos { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public int totalConsultores { get; set; }
    }

    public class NisAgendamentoResponse
    {
        public NisAgendamentoBodyResponse response { get; set; }
    }

    public class NisAgendamentoBodyResponse
    {
        public string message_code { get; set; }
        public string message_description { get; set; }
    }

    public class DataAgendametoTotal
    {
        public DateTime DataAgendamentoDB { get; set; }
        public DateTime DataTerminoDB { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// Both opt-in flags start as "N", so an object built without setting them sends "N" rather
    /// than null. The disclaimer texts have no default. Contato is a long here, as in
    /// NisSBDadosEmail, but an int in NisSbAtendimentoPosicao and NisStatusUpdateLog.
    /// </summary>
    public class SbOptIn
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string OptInAdNewsSB { get; set; } = "N";
        public string OptInDisclamerAdNewsSB { get; set; }
        public string OptInFinanceSB { get; set; } = "N";
        public string OptInDisclamerFinanceSB { get; set; }
    }

    /// <summary>
    /// Enviado starts as 'N'. DtAgendamento is nullable, so a position can be stored without a
    /// date.
    /// </summary>
    public class NisSbAtendimentoPosicao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string IdAgendamento { get; set; }
        public DateTime? DtAgendamento { get; set; }
        public char Enviado { get; set; } = 'N';
    }

    /// <summary>
    /// Response is typed object, so its shape is not fixed by this class. Menssagem and Response
    /// are declared nullable, and a missing value is null.
    /// </summary>
    public class SBDrabetixReponse
    {
        public int StatusCode { get; set; }
        public EnumListaSeveridades Severidade { get; set; }
        public string? Menssagem { get; set; }
        public object? Response { get; set; }
    }

    /// <summary>
    /// DataAgendamento is text rather than DateTime. MensagemLivre is the only member declared as a
    /// nullable reference.
    /// </summary>
    public class NisSBDadosEmail
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Email { get; set; }
        public string Cliente { get; set; }
        public string Telefone { get; set; }
        public string ClienteEmail { get; set; }
        public string DataAgendamento { get; set; }
        public string TipoRetorno { get; set; }
        public int CodigoMensagem { get; set; }
        public string DescricaoMensagem { get; set; }
        public string CodigoServico { get; set; }
        public string DescricaoServico { get; set; }
        public string? MensagemLivre { get; set; }
    }

    public class InsertServiceBookRequest
    {
        public InsertServiceBookBody request { get; set; }
    }

    /// <summary>
    /// Inherits BeltaroAppRequest, so the serialized body also carries that base's public
    /// properties. modelYear and currentKM are nullable ints and may be left out, and serviceDate
    /// and serviceTime travel as text.
    /// </summary>
    public class InsertServiceBookBody : BeltaroAppRequest
    {
        public string idAgendamento { get; set; }
        public string bir { get; set; }
        public string serviceDate { get; set; }
        public string serviceTime { get; set; }
        public string model { get; set; }
        public int? modelYear { get; set; }
        public int? currentKM { get; set; }
        public string licensePlate { get; set; }
        public string serviceTypes { get; set; }
        public string serviceComment { get; set; }
        public string fullName { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string optInAdNews { get; set; }
        public string optInDisclamerAdNews { get; set; }
        public string optInFinance { get; set; }
        public string optInDisclamerFinance { get; set; }
    }

    /// <summary>
    /// MaxLength(36) caps IdAgendamentoSB at 36 characters. Range accepts Contato from 0 through
    /// 9999999999, so 12345678901 (eleven digits) or any negative value fails. Posicao is a
    /// nullable char, so it can stay unset.
    /// </summary>
    public class ObterDadosAgendamentoResponse
    {
        public DateTime? DataConfirmacaoAgendamento { get; set; }

        [MaxLength(36)]
        public string? IdAgendamentoSB { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public char? Posicao { get; set; }
    }
}

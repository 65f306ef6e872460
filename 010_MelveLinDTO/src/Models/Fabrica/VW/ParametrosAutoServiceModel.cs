/*
 * Settings per Empresa and Revenda, grouped by interface. Nfe and Ck3 to Ck7 each have their own
 * API path, support-user list and last-send time. Every interface except Ck5 also has a
 * retransmission field. Switch-like values such as AutoServiceHabilitado and IsHomologacao are
 * strings, so callers compare text rather than booleans.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class ParametrosAutoServiceModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NumeroDn { get; set; }
        public string AutoServiceHabilitado { get; set; }
        public string AutoServiceUrl { get; set; }
        /// <summary>
        /// This is nullable, so null is distinct from an interval of 0.
        /// </summary>
        public int? IntervaloExecucaoService { get; set; }
        public string ClientId { get; set; }
        public string SecretId { get; set; }
        public string IsHomologacao { get; set; }
        public string ApiAutoServiceNfe { get; set; }
        public string ApiAutoServiceCk3 { get; set; }
        public string ApiAutoServiceCk4 { get; set; }
        public string ApiAutoServiceCk5 { get; set; }
        public string ApiAutoServiceCk6 { get; set; }
        public string ApiAutoServiceCk7 { get; set; }
        /// <summary>
        /// Only Ck5 has a day setting. Because it is a non-nullable int, it reads 0 when unset.
        /// </summary>
        public int DiaCk5 { get; set; }
        public string UsuariosSuporteNfe { get; set; }
        public string UsuariosSuporteCk3 { get; set; }
        public string UsuariosSuporteCk4 { get; set; }
        public string UsuariosSuporteCk5 { get; set; }
        public string UsuariosSuporteCk6 { get; set; }
        public string UsuariosSuporteCk7 { get; set; }
        /// <summary>
        /// Each last-send time is nullable, so null is distinct from any real timestamp.
        /// </summary>
        public DateTime? UltEnvioNfe { get; set; }
        public DateTime? UltEnvioCk3 { get; set; }
        public DateTime? UltEnvioCk4 { get; set; }
        public DateTime? UltEnvioCk5 { get; set; }
        public DateTime? UltEnvioCk6 { get; set; }
        public DateTime? UltEnvioCk7 { get; set; }
        public string AutoServiceToken { get; set; }
        public string RetransmissaoCK3 { get; set; }
        public string RetransmissaoCK4 { get; set; }
        public string RetransmissaoCK6 { get; set; }
        public string RetransmissaoCK7 { get; set; }
        public string RetransmissaoNFe { get; set; }
    }
}

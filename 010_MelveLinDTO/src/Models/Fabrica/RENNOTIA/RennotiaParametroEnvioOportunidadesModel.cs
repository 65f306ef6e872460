/*
 * Three shapes for sending opportunities: a full run request with an optional date window, a
 * manual flag and single-lead filters; a per-key address record; and a start date with an address.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroEnvioOportunidadesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DataIEnvioOportunidades { get; set; }
        public DateTime? DataFEnvioOportunidades { get; set; }
        /// <summary>
        /// EnvioManual is a plain bool, so an unset value reads as false.
        /// </summary>
        public bool EnvioManual { get; set; }
        public string IdLeadRennotia { get; set; }
        public string IdStatusOportunidade { get; set; }
        public string UrlEnvioOportunidades { get; set; }
    }

    public class RennotiaParametroAgendamentoEnvioOportunidadesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlEnvioOportunidades { get; set; }
    }

    public class RennotiaParametrosUrlEnvioOportunidades
    {
        /// <summary>
        /// InicioEnvioOportunidades is not nullable, so when it is never set it holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime InicioEnvioOportunidades { get; set; }
        public string UrlEnvioOportunidades { get; set; }
    }
}

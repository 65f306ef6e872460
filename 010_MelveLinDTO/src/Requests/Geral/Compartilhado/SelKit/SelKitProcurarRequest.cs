/*
 * Request object of search criteria held in settable properties, with no logic or validation of
 * its own. Empresa, Revenda, Usuario and Cliente are non-nullable Int32 values and default to 0
 * when a caller leaves them unset. The remaining numeric and boolean fields are nullable, so an
 * omitted value stays null.
 */
using System;

namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitProcurarRequest
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public Int32 Usuario { get; set; }
        public string TipoKit { get; set; }
        public string ProcurarPelo { get; set; }
        public string TipoKitCadastro { get; set; }
        public string Kit { get; set; }
        public string DesKit { get; set; }
        public string KitFabrica { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Null here differs from false, so code reading these flags must handle the unset case
        /// separately.
        /// </summary>
        public bool? ValidaRange { get; set; }
        public Int64? Km { get; set; }
        public bool? ContratoDeRevisao { get; set; }
        public bool? Recall { get; set; }
        public bool? FiltroCSP { get; set; }
        public string KitsContratados { get; set; }
        public Int32 Cliente { get; set; }
        public Int32? AnoModelo { get; set; }
        public Int32? AnoFab { get; set; }
        public Int64? PacoteKMAtual { get; set; }
        public Int32? PacoteMeses { get; set; }
        public string PacoteMotor { get; set; }
        public string PacoteOpcional { get; set; }
        public Int64? Contato { get; set; }
        public string TipoServicoOS { get; set; }
    }
}

/*
 * Request object with settable properties and no logic. Kit is a non-nullable Int32 that defaults
 * to 0 when unset.
 */
using System;

namespace MelveLin.DTO.Requests.Geral.Compartilhado.SelKit
{
    public class SelKitServicoRequest
    {
        public Int32 Empresa { get; set; }
        public Int32 Revenda { get; set; }
        public Int32 Usuario { get; set; }
        public Int32 Kit { get; set; }
        /// <summary>
        /// Nullable, unlike Kit, so an omitted value arrives as null rather than 0.
        /// </summary>
        public Int32? EmpresaKit { get; set; }
        public bool? ContratoDeRevisao { get; set; }
        public string Chassi { get; set; }
        public Int32? Cliente { get; set; }
        public Int64? Contato { get; set; }
        public string TipoServicoOS { get; set; }
    }
}

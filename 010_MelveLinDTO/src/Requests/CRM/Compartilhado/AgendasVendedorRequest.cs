/*
 * Agenda query filter in which Empresa, Revenda, UsuarioLogado and TipoAgenda are non-nullable and
 * carry 0 when omitted, while each nullable field can be left null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM.Compartilhado
{
    public class AgendasVendedorRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        public int TipoAgenda { get; set; }
        public int? Usuario { get; set; }
        public int? TipoAtividade { get; set; }
        /// <summary>
        /// DataIni and DataFim are separate nullable values, and nothing here requires both.
        /// </summary>
        public DateTime? DataIni { get; set; }
        public DateTime? DataFim { get; set; }
        public long? Ficha { get; set; }
        public string Cliente { get; set; }
        public int? Proposta { get; set; }
        public bool? GerenteEntregaEmAtraso { get; set; }
    }
}

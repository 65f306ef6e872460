/*
 * VisitasClientesAgendaModel gives a RetornoIni to RetornoFim range in which either end may be
 * null. RequestVisitasClientes carries one visit record with its codes, client, DataRetorno and
 * the users tied to it.
 */
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class VisitasClientesAgendaModel
    {
        public DateTime? RetornoIni { get; set; }
        public DateTime? RetornoFim { get; set; }
    }  
    
    public class RequestVisitasClientes
    {
        public long Codigo { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Non-nullable, so an unset DataRetorno is DateTime.MinValue.
        /// </summary>
        public DateTime DataRetorno { get; set; }
        public string ClienteNome { get; set; }
        public int Cliente { get; set; }
        public string UsuarioRegistro { get; set; }
        public string UsuarioAbriu { get; set; }
        public string UsuarioEncaminhado { get; set; }
        public string UsuarioEncaminhadoAtual { get; set; }        
        public int Providencias { get; set; }
    }
}

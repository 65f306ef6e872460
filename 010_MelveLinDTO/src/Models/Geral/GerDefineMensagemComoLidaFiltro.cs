/*
 * Filter holding origin user, destination user and message date, with no validation attributes.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDefineMensagemComoLidaFiltro
    {
        public string UsuarioOrigem { get; set; }
        public string UsuarioDestino { get; set; }
        public DateTime DataMensagem { get; set; }
    }
}

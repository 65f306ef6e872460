/*
 * Extends FinTituloModel with an approver list and an Aprovado flag; usuarioAprovadores stays null
 * unless set.
 */
using MelveLin.DTO.Models.Financeiro;
using System;

namespace MelveLin.DTO.Requests.Financeiro.Alcadas
{
    public class AprovacaoAlcadaRequest : FinTituloModel
    {
        public Aprovadores[] usuarioAprovadores { get; set; }
        public bool Aprovado { get; set; }
    }
    public class Aprovadores
    {
        public int usuarioAprovacao { get; set; }

        public DateTime dataAprovacao { get; set; }
    }
}

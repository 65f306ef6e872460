/*
 * Holds the same six nullable members, with the same types, as GravaFontePagadoraVwModel. No
 * attributes apply, so any mix of nulls passes validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ServicoOsFontePagadoraVw
    {
        public Nullable<char> TipoServicoOs { get; set; }
        public Nullable<int> FonteTipoServico { get; set; }
        public Nullable<int> FonteSeguradoraAtendimento { get; set; }
        public Nullable<char> SeguradoraCategoria { get; set; }
        public Nullable<char> Frotista { get; set; }
        public Nullable<int> FonteCategoria { get; set; }

    }
}

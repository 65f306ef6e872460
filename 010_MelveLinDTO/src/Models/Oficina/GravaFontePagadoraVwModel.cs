/*
 * Six Nullable properties, all null until set. Their names and types match
 * ServicoOsFontePagadoraVw member for member, so values map one to one between the two.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class GravaFontePagadoraVwModel
    {
        public Nullable<char> TipoServicoOs { get; set; }
        public Nullable<int> FonteTipoServico { get; set; }
        public Nullable<int> FonteSeguradoraAtendimento { get; set; }
        public Nullable<char> SeguradoraCategoria { get; set; }
        public Nullable<char> Frotista { get; set; }
        public Nullable<int> FonteCategoria { get; set; }

    }
}

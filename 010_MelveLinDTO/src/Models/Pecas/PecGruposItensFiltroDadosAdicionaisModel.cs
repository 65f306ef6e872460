/*
 * Filter input for a group-items query: company and dealership are required, while note number,
 * group list and period bounds stay null when not sent; AuxiliarModel pairs a stock item with an
 * edition string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class AuxiliarModel
    {
        public int ItemEstoque { get; set; }

        public string ItemEdicao { get; set; }
    }

    public class PecGruposItensFiltroDadosAdicionaisModel
    {
        public PecGruposItensFiltroDadosAdicionaisModel()
        {
        }

        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public int? NroNota { get; set; }
        public int?[] GrupoPecas { get; set; }
        public DateTime? PeriodoInicial { get; set; }
        public DateTime? PeriodoFinal { get; set; }
    }
}

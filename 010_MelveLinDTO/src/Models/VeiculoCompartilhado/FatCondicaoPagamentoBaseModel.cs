/*
 * Identifies a payment condition by company and condition code, both marked Required and mapped to
 * upper-case database columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatCondicaoPagamentoBaseModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required, Column("CONDICAO")]
        public int Condicao { get; set; }
    }
}

/*
 * Holds a primary and an alternative storage location. The primary Rua, Estante and Numero are
 * non-nullable ints that default to 0. Every alternative member is nullable, so an absent
 * alternative stays null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class LocalizacoesModel
    {
        public string? Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string? Prateleira { get; set; }
        public int Numero { get; set; }
        public string? ZonaAlternativa { get; set; }
        public int? RuaAlternativa { get; set; }
        public int? EstanteAlternativa { get; set; }
        public string? PrateleiraAlternativa { get; set; }
        public int? NumeroAlternativo { get; set; }
    }
}

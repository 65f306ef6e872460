/*
 * Holds visit data for an owner record: an optional client code and three strings whose MaxLength
 * caps are 17, 70 and 50 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDadosAtendimentoParaFichaProprietarioModel
    {
        /// <summary>
        /// Nullable, so an absent client stays null rather than 0.
        /// </summary>
        public int? Cliente { get; set; }
        [MaxLength(17)]
        public string Chassi { get; set; }
        [MaxLength(70)]
        public string NomeCliente { get; set; }
        [MaxLength(50)]
        public string NomeVendedor { get; set; }        
    }
}

/*
 * Maps an item's primary and alternate storage locations to their LOCACAO_* columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaLocalizacoesModel
    {
        [MaxLength(2)]
        [Column("LOCACAO_ZONA")]
        public string Zona { get; set; }

        /// <summary>
        /// The primary Rua, Estante and Numero are non-nullable and default to 0. Their alternate
        /// counterparts are nullable, so an unset alternate location stays null.
        /// </summary>
        [Column("LOCACAO_RUA")]
        public int Rua { get; set; }        

        [Column("LOCACAO_ESTANTE")]
        public int Estante { get; set; }

        [MaxLength(3)]
        [Column("LOCACAO_PRATELEIRA")]
        public string Prateleira { get; set; }

        [Column("LOCACAO_NUMERO")]
        public int Numero { get; set; }

        [MaxLength(2)]
        [Column("LOCACAO_ZONA_A")]
        public string ZonaAlternativa  { get; set; }

        [Column("LOCACAO_RUA_A")]
        public int? RuaAlternativa { get; set; }

        [Column("LOCACAO_ESTANTE_A")]
        public int? EstanteAlternativa { get; set; }

        [MaxLength(3)]
        [Column("LOCACAO_PRATELEIRA_A")]
        public string PrateleiraAlternativa { get; set; }

        [Column("LOCACAO_NUMERO_A")]
        public int? NumeroAlternativo { get; set; }
    }
}

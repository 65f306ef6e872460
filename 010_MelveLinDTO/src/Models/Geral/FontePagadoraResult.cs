/*
 * Maps four integer FONTE_PAGADORA columns, with the suffixes EXT, REV, INT and GAR, from one
 * query row onto matching properties through the Column attribute.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FontePagadoraResult
    {
        [Column("FONTE_PAGADORA_EXT")]
        public int FontePagadoraEXT { get; set; }

        [Column("FONTE_PAGADORA_REV")]
        public int FontePagadoraREV { get; set; }

        [Column("FONTE_PAGADORA_INT")]
        public int FontePagadoraINT { get; set; }

        [Column("FONTE_PAGADORA_GAR")]
        public int FontePagadoraGAR { get; set; }
    }
}

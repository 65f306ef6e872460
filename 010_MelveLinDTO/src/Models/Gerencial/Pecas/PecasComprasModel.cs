/*
 * Holds a group description, desGrupo, with day and month amounts for FABRICA, REDE, LOJAS and
 * OUTROS plus a TOTAL, and each property carries a MelveLin.Utils Column tag.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasComprasModel
    {
        [Column("DES_GRUPO")]
        public string desGrupo { get; set; }
        [Column("FABRICA_DIA")]
        public double fabricaDia { get; set; }
        [Column("FABRICA_MES")]
        public double fabricaMes { get; set; }
        [Column("REDE_DIA")]
        public double redeDia { get; set; }
        [Column("REDE_MES")]
        public double redeMes { get; set; }
        /// <summary>
        /// The tags use the plural LOJAS_ while the properties are lojaDia and lojaMes, so search
        /// by tag when tracing a column.
        /// </summary>
        [Column("LOJAS_DIA")]
        public double lojaDia { get; set; }
        [Column("LOJAS_MES")]
        public double lojaMes { get; set; }
        [Column("OUTROS_DIA")]
        public double outrosDia { get; set; }
        [Column("OUTROS_MES")]
        public double outrosMes { get; set; }
        [Column("TOTAL")]
        public double total { get; set; }
    }
}

/*
 * Maps one database row through Column attributes. The MaxLength caps on the text columns are used
 * by DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RenDadoAdicionalModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("VEICULO")]
        public string Veiculo { get; set; }
        [MaxLength(50)]
        [Column("ARRENDATARIO")]
        public string Arrendatario { get; set; }
        [MaxLength(1)]
        [Column("VEIC_TROCA")]
        public string VeicTroca { get; set; }
        [MaxLength(10)]
        [Column("COD_VEICULO_TROCA")]
        public string CodVeiculoTroca { get; set; }

        /// <summary>
        /// AnoVeiculoTroca and PrazoFinanc are nullable, so a database NULL maps to null instead of
        /// 0.
        /// </summary>
        [Column("ANO_VEICULO_TROCA")]
        public int? AnoVeiculoTroca { get; set; }

        [Column("PRAZO_FINANC")]
        public int? PrazoFinanc { get; set; }
    }
}

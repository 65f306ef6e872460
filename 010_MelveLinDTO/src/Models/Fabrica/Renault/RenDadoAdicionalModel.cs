using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// MaxLength is enforced only when the object is validated, not when a value is assigned.
    /// </summary>
    public class RenDadoAdicionalModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        [MaxLength(50)]
        public string Arrendatario { get; set; }
        [MaxLength(1)]
        public string VeicTroca { get; set; }
        [MaxLength(10)]
        public string CodVeiculoTroca { get; set; }

        /// <summary>
        /// Nullable, so a missing value is told apart from zero.
        /// </summary>
        public int? AnoVeiculoTroca { get; set; }

        public int? PrazoFinanc { get; set; }
    }
}

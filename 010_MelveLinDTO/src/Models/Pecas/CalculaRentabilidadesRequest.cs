using MelveLin.Utils;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Encapsula dados para calculo de rentabilidad
    /// </summary>
    public class CalculaRentabilidadesRequest
    {
        /// <summary>
        /// Codigo do item
        /// </summary>
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Quantidade a atender
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// [atacado - VS - varejo]
        /// </summary>
        public char TipoRentabilidade { get; set; }

    }
}

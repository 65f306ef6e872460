/*
 * Configuration for one company and dealer. It holds the volume parameters, the profitability
 * calculation options, a nullable ImprimirRomaneioNoInicioDaSeparacao choice, and display and
 * read-only flags.
 */
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.VEP
{
    public class ParametrosConfiguracaoVepModel
    {
        public VolumeClienteVEP ParametrosVolumesDeVendas { get; set; }
        public FiltrosBasePecasVendedor OpcoesCalculoRentabilidade { get; set; }
        /// <summary>
        /// Nullable, so an unset choice stays distinct from false.
        /// </summary>
        public bool? ImprimirRomaneioNoInicioDaSeparacao { get; set; }
        public bool OpcoesDeCustoReadOnly { get; set; }
        public bool ExibeConfiguracoes { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}

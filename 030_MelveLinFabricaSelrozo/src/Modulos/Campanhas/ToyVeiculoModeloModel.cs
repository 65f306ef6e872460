/*
 * Holds one vehicle model record as plain settable properties with no logic or validation,
 * grouping company, model codes, series, line, years and type.
 */
namespace MelveLin.Fabrica.Selrozo.Modulos.Campanhas
{
    public class ToyVeiculoModeloModel
    {
        public int Empresa { get; set; }

        public string Modelo { get; set; }

        public int Familia { get; set; }

        public string DesModelo { get; set; }

        public string ModeloKatashiki { get; set; }

        public string Sufixo { get; set; }

        /// <summary>
        /// Series, line name, legacy suffix and ModeloSelrozo are nullable, so readers must handle
        /// them missing.
        /// </summary>
        public string? SerieCode { get; set; }

        public string? SerieName { get; set; }

        /// <summary>
        /// Unlike LineName, LineCode is a non-nullable int, so an unset code reads as 0 rather than
        /// missing.
        /// </summary>
        public int LineCode { get; set; }

        public string? LineName { get; set; }

        public string? LegacySuffix { get; set; }

        public string Alias { get; set; }

        /// <summary>
        /// Both years are plain ints with no range check, and read as 0 when unset.
        /// </summary>
        public int BuildYear { get; set; }

        public int ModelYear { get; set; }

        public string VehicleType { get; set; }

        public string? ModeloSelrozo { get; set; }
    }
}

/*
 * Carries one order line: quantities, romaneio references, and the type, counter, series and
 * number of an output note. Empresa, Revenda, Pedido, Sequencia and SituacaoItem are marked
 * Required, and the rest are nullable apart from ItemEstoqueCummins.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CumPartnetModel
    {
        /// <summary>
        /// Range is inclusive, so 0 to 999999 pass and 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and MaxLength then allows at
        /// most 8 characters, so a 9-character Pedido fails.
        /// </summary>
        [Required]
        [MaxLength(8)]
        public string Pedido { get; set; }

        /// <summary>
        /// Accepts 0 through 99999, and 100000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Sequencia { get; set; }

        [Required]
        public char SituacaoItem { get; set; }

        public int? QuantidadePedida { get; set; }

        public int? QuantidadeBo { get; set; }

        public int? QtdAtendida { get; set; }

        public double? QtdSelecao { get; set; }

        public char? RomaneioAutoGerado { get; set; }

        public long? ContatoRomaneio { get; set; }

        public long? Romaneio { get; set; }

        public int? OrdemNotaSaida { get; set; }

        [MaxLength(3)]
        public string TipoTransacaoSaida { get; set; }

        public int? ContadorSaida { get; set; }

        [MaxLength(5)]
        public string SerieNotaSaida { get; set; }

        public long? NumeroNotaSaida { get; set; }

        public int ItemEstoqueCummins { get; set; }
    }
}

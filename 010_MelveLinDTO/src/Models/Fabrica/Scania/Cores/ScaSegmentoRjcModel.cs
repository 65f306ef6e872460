/*
 * Holds one RJC record as plain settable strings with MaxLength and DisplayFormat annotations;
 * nothing is computed, and Fixo starts as the "RJC" tag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjcModel
    {
        public string Fixo { get; set; } = "RJC";

        /// <summary>
        /// Mes, Ano and Linha have no initializer and stay null until set, whereas CodConc, Numero,
        /// DescricaoLinha, Local and Tipo start as empty strings.
        /// </summary>
        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "n")]
        public string Mes { get; set; }

        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Ano { get; set; }

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodConc { get; set; } = "";

        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string Linha { get; set; }

        /// <summary>
        /// The only NotMapped member here, and unlike the RJB Numero it carries no MaxLength or
        /// DisplayFormat.
        /// </summary>
        [NotMapped]
        public string Numero { get; set; } = "";

        [MaxLength(30)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescricaoLinha { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Local { get; set; } = ""; // Vazio

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Tipo { get; set; } = "";

        /// <summary>
        /// This and the four count fields after it are strings capped at seven characters that
        /// start null, not empty, unless the caller sets them.
        /// </summary>
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdOs { get; set; }

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdLinha { get; set; }

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string QtdTotalLinha { get; set; }

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string LinhaD { get; set; }

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string LinhaV { get; set; }
    }
}

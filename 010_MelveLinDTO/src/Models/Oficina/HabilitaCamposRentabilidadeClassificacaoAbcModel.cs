/*
 * Holds one enable flag per editable field of a rentability ABC classification: classes N, A, B, C
 * and D1 to D3, plus maximum stock months for D1 and D2.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class HabilitaCamposRentabilidadeClassificacaoAbcModel
        {
        /// <summary>
        /// Every flag starts false, so a field stays disabled unless the producer of this model
        /// sets it.
        /// </summary>
        public bool DbEdtRentClassNHabilitado { get; set; } = false;
        public bool DbEdtRentClassAHabilitado { get; set; } = false;
        public bool DbEdtRentClassBHabilitado { get; set; } = false;
        public bool DbEdtRentClassCHabilitado { get; set; } = false;
        public bool DbEdtRentClassD1Habilitado { get; set; } = false;
        public bool DbEdtRentClassD2Habilitado { get; set; } = false;
        public bool DbEdtRentClassD3Habilitado { get; set; } = false;
        public bool DbEdtMesesEstoqueMaxD1Habilitado { get; set; } = false;
        public bool DbEdtMesesEstoqueMaxD2Habilitado { get; set; } = false;
        }
    }

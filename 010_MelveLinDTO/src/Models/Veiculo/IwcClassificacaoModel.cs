/*
 * Extends the shared classification base with a second set of codes for make, model, version,
 * doors, color, fuel and mileage, each mapped to its own column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class IwcClassificacaoModel : IwcClassificacaoBaseModel
    {
        /// <summary>
        /// Every code is nullable, so a row without one reads as null rather than 0; only the
        /// gearbox field is text, capped at 10 characters.
        /// </summary>
        [Column("MARCA_WEBMOTORS")]
        public int? MarcaWebmotors { get; set; }

        [Column("MODELO_WEBMOTORS")]
        public int? ModeloWebmotors { get; set; }

        [Column("VERSAO_WEBMOTORS")]
        public int? VersaoWebmotors { get; set; }

        [Column("NRO_PORTAS_WEBMOTORS")]
        public int? NroPortasWebmotors { get; set; }

        [Column("COR_WEBMOTORS")]
        public int? CorWebmotors { get; set; }

        [Column("COMBUSTIVEL_WEBMOTORS")]
        public int? CombustivelWebmotors { get; set; }

        [Column("KILOMETRAGEM_WEBMOTORS")]
        public int? KilometragemWebmotors { get; set; }

        [Column("CAMBIO_WEBMOTORS"), MaxLength(10)]
        public string CambioWebmotors { get; set; }
    }
}

/*
 * Maps the two integer day values AGENDA_DIAS_LEMBRAR and AGENDA_DIAS_PREAGENDA from one parameter
 * row onto properties.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class OfiParametroResult
    {
        [Column("AGENDA_DIAS_LEMBRAR")]
        public int AgendaDiasLembrar { get; set; }

        [Column("AGENDA_DIAS_PREAGENDA")]
        public int AgendaDiasPreAgenda { get; set; }
    }
}

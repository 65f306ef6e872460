/*
 * Pairs one DateTime with a free-text string that classifies that date, with no validation.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaFeriadosRecursoResult
    {
        public DateTime DtaCalendario { get; set; }
        public String TipoDaData { get; set; }
    }
}

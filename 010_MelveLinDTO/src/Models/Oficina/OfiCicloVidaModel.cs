/*
 * A life-cycle rule for a company: repetition by months or km, a validity window, anticipation
 * days and the last processing date. Situations, labours, models, families and brands are each
 * kept as a single string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaModel : OfiCicloVidaBaseModel
    {
        public int? RepeticaoPorMeses { get; set; }
        public int? RepeticaoPorKm { get; set; }
        public DateTime? VigenciaIni { get; set; }
        public DateTime? VigenciaFim { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// CicloPorMeses and CicloPorKm are non-nullable char flags that sit beside the nullable
        /// repetition counts.
        /// </summary>
        public char CicloPorMeses { get; set; }
        public char CicloPorKm { get; set; }
        public string Situacoes { get; set; }
        public string MaosDeObras { get; set; }
        public int DiasAntecipacao { get; set; }
        public string Modelos { get; set; }
        public int Empresa { get; set; }
        public DateTime DtaUltimoProcess { get; set; }
        public string Familias { get; set; }
        public string Marcas { get; set; }
    }
}

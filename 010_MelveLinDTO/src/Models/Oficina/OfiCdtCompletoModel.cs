/*
 * A full Cdt entry. It repeats the key fields of OfiCdtBaseModel without inheriting from it, and
 * adds the service, section, hour values and situation.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtCompletoModel
    {
        /// <summary>
        /// The work-order link, hour values, closing date, executing section and stop reason are
        /// nullable, so an entry can omit them.
        /// </summary>
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public double? HoraCobrada { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public double? HoraPadrao { get; set; }
        public int? ExecutadoSecao { get; set; }
        /// <summary>
        /// Situacao and HoraMaquina are non-nullable chars that default to '\0'.
        /// </summary>
        public char Situacao { get; set; }
        public int SecaoOficina { get; set; }
        public DateTime DtaInicio { get; set; }
        public char? TipoHora { get; set; }
        public double? HoraReal { get; set; }
        public string TipoServico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Sequencia { get; set; }
        public int Servico { get; set; }
        public char HoraMaquina { get; set; }
        public int? MotivoParada { get; set; }
    }
}

/*
 * Carries what is needed to start a timing entry: the order and mechanic, CDT parameters, other
 * services of the order, the service with its type, sections and hours, both shift and break time
 * bounds, and a user answer. Its fields largely mirror DadosModalInicioCdt, though several are
 * nullable here.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BtnOkInicioCdtRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public DateTime? DataInicioCdt { get; set; }
        public int? CodigoMecanico { get; set; }
        public OfiParametroCDTModel ParametroCdt { get; set; }
        /// <summary>
        /// NroLancamento, SecaoMecanico, SecaoServico and DataInicioCdt are nullable here but
        /// non-nullable in DadosModalInicioCdt, so a null must be given a value when copied across.
        /// </summary>
        public int? NroLancamento { get; set; }
        public List<OutrosServicosOsCdt> OutrosServicosOs { get; set; }
        public string TipoServico { get; set; }
        public int? SecaoMecanico { get; set; }
        public int? SecaoServico { get; set; }
        /// <summary>
        /// TipoHora is a char that defaults to '\0' when unset.
        /// </summary>
        public char TipoHora { get; set; }
        public int Servico { get; set; }
        public double Quantidade { get; set; }
        public double? HoraPadrao { get; set; }
        /// <summary>
        /// The shift and break bounds are non-nullable DateTime values, so any bound not sent reads
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime horaIniTurno1 { get; set; }
        public DateTime horaFimTurno1 { get; set; }
        public DateTime horaIniTurno2 { get; set; }
        public DateTime horaFimTurno2 { get; set; }
        public DateTime horaIniIntervalo1 { get; set; }
        public DateTime horaFimIntervalo1 { get; set; }
        public DateTime horaIniIntervalo2 { get; set; }
        public DateTime horaFimIntervalo2 { get; set; }
        public string MaoDeObra { get; set; }
        public int Usuario { get; set; }
        public string PerguntaSms { get; set; }
    }
}

/*
 * Holds the state of the closing dialog for a timing entry: services in progress and launched,
 * screen control, dates, order and mechanic identifiers, CDT parameters, mechanic details and
 * note. It mirrors most fields of BotaoEncerrarModalCdt.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosModalEncerrarCdt
    {
        public List<RetornaSqlOutrosServicosAnd> ServicosEmAndamento { get; set; }
        public List<RetornaOutrosServicosOs> ServicosLancados { get; set; }
        public ControleTelaEncerrarCdt ControleTela { get; set; }
        /// <summary>
        /// DataInicioCdt is nullable while HoraFinal is not, so only a missing start time can be
        /// detected by null.
        /// </summary>
        public DateTime? DataInicioCdt { get; set; }
        public DateTime HoraFinal { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// NroLancamento is a nullable int here but a plain int in BotaoEncerrarModalCdt, so a null
        /// needs a value before it is copied there.
        /// </summary>
        public int? NroLancamento { get; set; }
        public int? CodigoMecanico { get; set; }
        public string DesMecanico { get; set; }
        public string Modelo { get; set; }
        public OfiParametroCDTModel ParametroCdt { get; set; }
        public ObterMecanicoModel InformacaoMecanico { get; set; }
        public string ObservacaoMecanico { get; set; }
    }
}

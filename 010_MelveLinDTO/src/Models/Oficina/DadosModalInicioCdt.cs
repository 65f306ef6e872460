/*
 * Holds the state of the opening dialog for a timing entry: screen control, other services, the
 * order, the service with its labor code, quantity and standard hours, the mechanic and sections
 * with their descriptions, and the vehicle model. It mirrors BtnOkInicioCdtRequest with added
 * description strings.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosModalInicioCdt
    {
        public ControleTelaInicioCdt ControleTela { get; set; }
        public List<OutrosServicosOsCdt> OutrosServicosOs { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// MostrarTodosServicos is a char flag that defaults to '\0' when unset.
        /// </summary>
        public char MostrarTodosServicos { get; set; }
        public int? NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int NroLancamentoOs { get; set; }
        public int Servico { get; set; }
        public string Descricao { get; set; }
        public string MaoDeObra { get; set; }
        public string DesMaoDeObra { get; set; }
        public double? Quantidade { get; set; }
        public double? HoraPadrao { get; set; }
        public string TipoServico { get; set; }
        public int? CodigoMecanico { get; set; }
        /// <summary>
        /// The sections are non-nullable here but nullable in BtnOkInicioCdtRequest, so a missing
        /// section reads as 0 in this class.
        /// </summary>
        public int SecaoMecanico { get; set; }
        public int SecaoServico { get; set; }
        public char TipoHora { get; set; }
        /// <summary>
        /// A non-nullable DateTime, unlike the nullable DataInicioCdt in the request, so an unset
        /// start reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataInicioCdt { get; set; }
        public string Modelo { get; set; }
        public string Engenharia { get; set; }
        public string Adicional { get; set; }
        public string DesMecanico { get; set; }
        public string DesSecaoMecanico { get; set; }
        public string DesSecaoServico { get; set; }
    }
}

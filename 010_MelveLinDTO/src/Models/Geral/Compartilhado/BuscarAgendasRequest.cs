/*
 * Request for agenda loading: Empresa/Revenda, Bandeira, date, calling application, price policy
 * and display options.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class BuscarAgendasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Bandeira { get; set; }
        public DateTime DataAgenda { get; set; }
        public BeltaroAppEnum Aplicativo { get; set; }
        /// <summary>
        /// These options arrive as strings rather than bools, and the selected empresa/revenda and
        /// department lists each as one string, so their format is set by the code that parses
        /// them.
        /// </summary>
        public string DesconsideraDataTermino { get; set; }
        public string RetornaItensAgendamentos { get; set; }
        public string EmpresaRevendaSelecionadas { get; set; }
        public string DepartamentoSelecionadas { get; set; }
        public bool AllDayEvent { get; set; }
        public char? MenuOcultarHora { get; set; }
        public int PoliticaPreco { get; set; }
        public bool RetiraCaracterEspecial { get; set; }
    }
}

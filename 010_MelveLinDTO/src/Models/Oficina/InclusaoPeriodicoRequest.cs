/*
 * Requests inclusion of a periodic service: the chosen row from the periodic lookup, an optional
 * contact, department and seller, the chassis, and the mileage as a string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class InclusaoPeriodicoRequest
    {
        public RetornoConsultaPeriodicos RetornoTabela { get; set; }
        public int? ContatoSelecionado { get; set; }
        public bool PainelDepartamentoVisible { get; set; }
        public int? Departamento { get; set; }
        public int? Vendedor { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Km { get; set; }
    }
}

/*
 * Mechanic search filters: team, section, schedule, productive flag and status, all nullable, plus
 * an order string and a Saturday switch.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMecanicoPesquisarModel
    {
        public int? Equipe { get; set; }
        public int? Secao { get; set; }
        public int? Horario { get; set; }
        public char? Produtivo { get; set; }
        public int? Status { get; set; }
        public string Ordem { get; set; }
        public bool ConsiderarSabado { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}

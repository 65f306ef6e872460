/*
 * The available schedule of one mechanic, with shift and break boundaries as strings rather than
 * the DateTime? values of HorarioMecanicoCdt. Converting between the two shapes therefore needs
 * parsing.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOfiHorarioMecanicoDisponivel
    {
        public int Mecanico { get; set; }
        public int Empresa { get; set; }
        public string FinalIntervalo1 { get; set; }
        public string FinalIntervalo2 { get; set; }
        public string FinalTurno1 { get; set; }
        public string FinalTurno2 { get; set; }
        public string HorarioOficina { get; set; }
        public string InicioIntervalo1 { get; set; }
        public string InicioIntervalo2 { get; set; }
        public string InicioTurno1 { get; set; }
        public string InicioTurno2 { get; set; }
        public int Revenda { get; set; }
    }
}

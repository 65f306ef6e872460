namespace MelveLin.DTO.Models.Oficina
{
    public class HorarioMecanicoCdt
    {
        public DateTime? InicioTurno1 { get; set; }
        public string FinalTurno1 { get; set; }
        public string InicioTurno2 { get; set; }
        public string FinalTurno2 { get; set; }
        public string InicioIntervalo1 { get; set; }
        public string FinalIntervalo1 { get; set; }
        public string InicioIntervalo2 { get; set; }
        public string FinalIntervalo2 { get; set; }
    }
}

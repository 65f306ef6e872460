namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// A mechanic open to booking, as OfiMecanicoModulo.ObterMecanicosDisponiveis lists them.
    /// EmpRevMec is company (2 digits), dealer (2) and mechanic (7), zero-padded.
    /// </summary>
    public class ObterOfiMecanico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public string Situacao { get; set; }
        public string Nome { get; set; }
        public int? Usuario { get; set; }
        public int HorarioOficina { get; set; }
        public int? HorarioOficinaSabado { get; set; }
        public string EmpRevMec { get; set; }
        public string Especialidades { get; set; }
    }
}

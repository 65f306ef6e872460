namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOfiHorarioMecanicoDisponivel
    {
        public int Mecanico { get; set; }
    }
}

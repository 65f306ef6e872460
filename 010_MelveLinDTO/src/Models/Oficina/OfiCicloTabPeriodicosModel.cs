namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloTabPeriodicosModel
    {
        public int Id { get; set; }
    }
}

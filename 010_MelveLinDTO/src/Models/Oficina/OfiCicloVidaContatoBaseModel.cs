namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaContatoBaseModel
    {
        public int Id { get; set; }
    }
}

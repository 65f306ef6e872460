namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovInternaModel : PecMovInternaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Id { get; set; }
    }
}

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusUsuarioModel : VeiBonusUsuarioBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Usuario { get; set; }
    }
}

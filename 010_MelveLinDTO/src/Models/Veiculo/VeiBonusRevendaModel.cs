namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusRevendaModel : VeiBonusRevendaBaseModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Revenda { get; set; }
    }
}

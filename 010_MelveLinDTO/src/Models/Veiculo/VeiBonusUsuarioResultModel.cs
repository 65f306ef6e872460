namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusUsuarioResultModel
    {
        public int Usuario { get; set; }
    }
}

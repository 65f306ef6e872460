namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInsereRevendasModel
    {
        public int Revenda { get; set; }
    }
}

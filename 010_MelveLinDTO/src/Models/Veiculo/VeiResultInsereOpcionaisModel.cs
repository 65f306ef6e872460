namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInsereOpcionaisModel
    {
        public string Opcional { get; set; }
    }
}

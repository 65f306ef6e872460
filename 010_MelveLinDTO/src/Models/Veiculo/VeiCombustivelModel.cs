namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCombustivelModel
    {
        public string Codigo { get; set; }
    }
}

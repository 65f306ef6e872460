namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiKitAcessorioItemResponse
    {
        public string Acessorio { get; set; }
    }
}

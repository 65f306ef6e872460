namespace MelveLin.DTO.Models.Geral
{
    public class AssinaturaDRAROROIvvModel
    {
        public int IdAssinaturaCliente { get; set; }
        public int IdAssinaturaRevenda { get; set; }
    }
}

namespace MelveLin.DTO.Requests.Mobile
{
    public class VeiculoRequest
    {
        public string Chassi { get; set; }
        public string CodigoModelo { get; set; }
    }
}

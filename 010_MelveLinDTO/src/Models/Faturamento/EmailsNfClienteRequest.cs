namespace MelveLin.DTO.Models.Faturamento
{
    public class EmailsNfClienteRequest
    {
        public int Cliente { get; set; }
        public string TipoNf { get; set; }
        public string NfeSituacao { get; set; }
    }
}

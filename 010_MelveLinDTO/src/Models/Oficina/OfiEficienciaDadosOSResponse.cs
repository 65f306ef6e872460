namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosOSResponse
    {
        public string Relatorios { get; set; }
        public string Mensagem { get; set; }
    }
}

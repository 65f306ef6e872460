namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInserePacoteModel
    {
        public string Pacote { get; set; }
    }
}

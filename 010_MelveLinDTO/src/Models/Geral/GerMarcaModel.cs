namespace MelveLin.DTO.Models.Geral
{
    public class GerMarcaModel
    {
        public string marca { get; set; }
        public string nomeMarca { get; set; }
    }
}

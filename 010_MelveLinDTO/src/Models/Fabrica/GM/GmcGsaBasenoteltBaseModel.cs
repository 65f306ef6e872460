namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteltBaseModel
    {
        public int Empresa { get; set; }
        public string Ltnote { get; set; }
    }
}

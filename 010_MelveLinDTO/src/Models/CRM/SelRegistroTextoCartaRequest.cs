namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroTextoCartaRequest
    {
        public int Empresa { get; set; }
        public string MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}

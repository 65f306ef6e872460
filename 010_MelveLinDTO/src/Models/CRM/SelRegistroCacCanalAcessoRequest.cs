namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroCacCanalAcessoRequest
    {
        public int? Empresa { get; set; }
        public string MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}

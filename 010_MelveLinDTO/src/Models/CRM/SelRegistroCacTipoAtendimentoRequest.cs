namespace MelveLin.DTO.Models.CRM
{
    public class SelRegistroCacTipoAtendimentoRequest
    {
        public string MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
    }
}

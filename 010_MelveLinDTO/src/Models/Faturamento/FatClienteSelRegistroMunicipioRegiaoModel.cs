namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSelRegistroMunicipioRegiaoModel
    {
        public string MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public string Regiao { get; set; }
    }
}

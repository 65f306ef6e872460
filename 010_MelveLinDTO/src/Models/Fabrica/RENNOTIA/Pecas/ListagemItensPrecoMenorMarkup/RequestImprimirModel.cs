namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup
{
    public class RequestImprimirModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Categorias { get; set; }
        public string Markup { get; set; }
        public string OpcaoPrecoBase { get; set; }
        public string OpcaoEstoque { get; set; }
    }
}

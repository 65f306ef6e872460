namespace MelveLin.DTO.Models.Pecas
{
    public class PecAgendaInventarioVeiculosModel
    {
        public string TextoParaCorpoDaMensagem { get; set; }
        public string EmailDestino { get; set; }
        public string ParametrosFiltro { get; set; }
        public int? Contador { get; set; }
        public char CorpoNoAssunto { get; set; }
        public string Diretorio { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}

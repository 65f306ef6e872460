namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoObterDetalhamentoRequest
    {
        public string codigoGerente { get; set; }
        public string vendedoresSelecionados { get; set; }
        public string contatosComInteresseEmNovosUsados { get; set; }
        public string codigoRevenda { get; set; }
        public string dataProcessamento { get; set; }
        public string dataInicial { get; set; }
        public string dataFinal { get; set; }
        public string tipoDetalhamento { get; set; }
        public string formaContato { get; set; }
        public string codigoEmpresa { get; set; }
        public string tipoBusca { get; set; }
    }
}

/*
 * codigoEmpresa is the only filter that is a plain int, and it reads 0 when unset. Every other
 * filter is nullable or a string, including both enum fields, so any of them can be left null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoObterDetalhamentoRequest
    {
        public int? codigoGerente { get; set; }
        public string vendedoresSelecionados { get; set; }
        public string contatosComInteresseEmNovosUsados { get; set; }
        public int? codigoRevenda { get; set; }
        public DateTime? dataProcessamento { get; set; }
        public DateTime? dataInicial { get; set; }
        public DateTime? dataFinal { get; set; }
        public CacFormaContatoDetalhamentoContatoTipoEnum? tipoDetalhamento { get; set; }
        public string formaContato { get; set; }
        public int codigoEmpresa { get; set; }
        public CacFormaContatoTotalizacaoTipoEnum? tipoBusca { get; set; }
    }
}

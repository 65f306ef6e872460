/*
 * The same filters as CacFormaContatoObterDetalhamentoRequest, without tipoDetalhamento and
 * formaContato. codigoEmpresa is the only one that cannot be null, and it reads 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoTotalizacaoRequest
    {
        public int? codigoRevenda { get; set; }
        public int? codigoGerente { get; set; }
        public string vendedoresSelecionados { get; set; }
        public string contatosComInteresseEmNovosUsados { get; set; }
        public DateTime? dataProcessamento { get; set; }
        public DateTime? dataInicial { get; set; }
        public DateTime? dataFinal { get; set; }
        public int codigoEmpresa { get; set; }
        public CacFormaContatoTotalizacaoTipoEnum? tipoBusca { get; set; }
    }
}

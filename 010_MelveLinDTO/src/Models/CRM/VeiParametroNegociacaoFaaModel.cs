/*
 * Holds negotiation parameters that are all nullable or reference types, so each may be absent in
 * a payload or result.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class VeiParametroNegociacaoFaaModel
    {
        public char? VincularModeloacess { get; set; }
        public int? CondPgtoAcessorios { get; set; }
        public string TipoTransacaoVenda { get; set; }
        public string TipoTransacaoVendaUsado { get; set; }
    }
}

/*
 * Extends FatMovimentoCapaModel with a client, a document date, two nullable decimals and several
 * strings that carry no attributes, so the inherited limits are the only checks.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaGnreModel : FatMovimentoCapaModel
    {
        public int Cliente { get; set; }
        public DateTime? DtaDocumento { get; set; }
        public decimal? ValFcpSt { get; set; }
        public decimal? ValFcp { get; set; }
        public string NovoUsado { get; set; }
        public string Chassi { get; set; }
        public string NfeChaveAcesso { get; set; }
        public string TipoOs { get; set; }
    }
}

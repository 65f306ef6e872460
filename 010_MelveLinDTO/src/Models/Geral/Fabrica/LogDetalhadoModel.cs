/*
 * Flat record pairing company and dealer codes with an Interface name, NroNf and NroOs numbers,
 * Situacao text, CodRetorno and MsgRetorno, and the transmission count and date. Nullable fields
 * may be absent, while unset non-nullable ints read as zero and DtaTransmissao as
 * DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class LogDetalhadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Interface { get; set; }
        public long? NroNf { get; set; }
        public string Situacao { get; set; }
        public long? NroOs { get; set; }
        public string MsgRetorno { get; set; }
        public string UsuarioNotificacao { get; set; }
        public int? Contador { get; set; }
        public string SerieNf { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contato { get; set; }
        public int NroTransmissoes { get; set; }
        public DateTime DtaTransmissao { get; set; }
        public int Sequencia { get; set; }
        public int CodRetorno { get; set; }
        public long? SequenciaSisLog { get; set; }
        public int? SituacaoOs { get; set; }
        public DateTime? DtaUltimaAlteracaoOs { get; set; }
    }
}

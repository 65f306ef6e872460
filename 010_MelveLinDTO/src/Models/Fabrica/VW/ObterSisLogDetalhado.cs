/*
 * Row shape for a detailed log entry. It links Sequencia to Empresa, Revenda, Contato, NroOs, the
 * nota fiscal number and series, TipoTransacao and Contador, together with a return code and
 * message.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class ObterSisLogDetalhado
    {
        public string Retransmitir { get; set; }

        public long Sequencia { get; set; }

        public string Interface { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public DateTime DataTransmissao { get; set; }
        public string UsuarioNotificacao { get; set; }
        public string Situacao { get; set; }
        public int CodigoRetorno { get; set; }
        public string MensagemRetorno { get; set; }
        public DateTime DtaNotaOs { get; set; }
        /// <summary>
        /// This is the only nullable field, so here null is distinct from any stored value, whereas
        /// the DateTime fields default to MinValue when unset.
        /// </summary>
        public long? SequenciaSisLog { get; set; }
        public DateTime DtaUltimaAlteracaoOs { get; set; }
        public int NroTransmissoes { get; set; }
    }
}

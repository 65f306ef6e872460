/*
 * Input for one log entry about a named operation. It holds optional nota fiscal, order and
 * contact keys, a return code and message, and AssuntoCorreio and MsgCorreio texts tied to
 * UsuariosSuporte.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class RegistroLogModel
    {
        public string OperacaoNome { get; set; }

        /// <summary>
        /// The numeric keys are nullable, so null is distinct from 0.
        /// </summary>
        public long? NroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public long? NroOrdemServico { get; set; }

        public long? CodContato { get; set; }

        public string TipoTransacao { get; set; }

        public int? Contador { get; set; }

        public string UsuariosSuporte { get; set; }

        public bool SituacaoLog { get; set; }

        public int CodRetorno { get; set; }

        public string MsgRetorno { get; set; }

        public string AssuntoCorreio { get; set; }

        public string MsgCorreio { get; set; }

        public long? SequenciaSisLog { get; set; }
    }
}

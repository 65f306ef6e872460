/*
 * Extends SisLogModel with the display names joined to a log row, plus its JSON request and
 * response columns and its exception columns, all flat in one object. SisLogPesquisaResult
 * converts from this type implicitly and keeps only the base fields and the names.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Results.SisLog
{
    public class SisLogPesquisaModel : SisLogModel
    {
        /// <summary>
        /// Severidade descrição
        /// </summary>
        public string DescricaoSeveridade => ((EnumListaSeveridades)Severidade).ObterDescricao();

        public string NomeFilial { get; set; }

        public string NomeProcesso { get; set; }

        public string NomeOriginalDoProcesso { get; set; }

        public string NomeOperacao { get; set; }

        public string NomeOriginalDaOperacao { get; set; }

        public string LoginUsuario { get; set; }

        /// <summary>
        /// SequenciaJson and SequenciaExcecao are longs, so they read 0, not null, when unset.
        /// </summary>
        public long SequenciaJson { get; set; }

        public string RequestBodyJson { get; set; }

        public string RequestHeaderJson { get; set; }

        public string ResponseBodyJson { get; set; }

        public string EndPointJson { get; set; }

        public string MetodoJson { get; set; }

        /// <summary>
        /// The status code is a non-nullable int, so an unset value reads 0.
        /// </summary>
        public int StatusCodeJson { get; set; }

        public long SequenciaExcecao { get; set; }

        public string StackTraceExcecao { get; set; }

        public string InnerExceptionExcecao { get; set; }

        public string MessageExceptionExcecao { get; set; }

        public string RaiseOperationExcecao { get; set; }

        public string ParametrosExcecao { get; set; }
    }
}

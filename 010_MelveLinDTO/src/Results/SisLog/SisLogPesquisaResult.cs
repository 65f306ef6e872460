/*
 * Represents a log search result row, built on SisLogDetalhesModulo plus display names. The
 * implicit conversion from SisLogPesquisaModel copies the base fields and the names but none of
 * the JSON or exception columns, so those details are dropped from the result.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils.Enums;
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.SisLog
{
    public class SisLogPesquisaResult : SisLogDetalhesModulo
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
        /// Lets a SisLogPesquisaModel be used wherever a SisLogPesquisaResult is expected, and each
        /// conversion creates a new object. A null argument throws NullReferenceException because
        /// the body reads its properties without a check.
        /// </summary>
        public static implicit operator SisLogPesquisaResult(SisLogPesquisaModel sisLogPesquisaModel)
        {
            return new SisLogPesquisaResult()
            {
                Sequencia = sisLogPesquisaModel.Sequencia,
                DataRegistroLog = sisLogPesquisaModel.DataRegistroLog,
                Detalhes = sisLogPesquisaModel.Detalhes,
                Severidade = sisLogPesquisaModel.Severidade,
                Empresa = sisLogPesquisaModel.Empresa,
                Revenda = sisLogPesquisaModel.Revenda,
                Usuario = sisLogPesquisaModel.Usuario,
                Processo = sisLogPesquisaModel.Processo,
                Operacao = sisLogPesquisaModel.Operacao,
                Descricao = sisLogPesquisaModel.Descricao,

                NomeFilial = sisLogPesquisaModel.NomeFilial,
                NomeProcesso = sisLogPesquisaModel.NomeProcesso,
                NomeOriginalDoProcesso = sisLogPesquisaModel.NomeOriginalDoProcesso,
                NomeOperacao = sisLogPesquisaModel.NomeOperacao,
                NomeOriginalDaOperacao = sisLogPesquisaModel.NomeOriginalDaOperacao,
                LoginUsuario = sisLogPesquisaModel.LoginUsuario
            };
        }
    }
}

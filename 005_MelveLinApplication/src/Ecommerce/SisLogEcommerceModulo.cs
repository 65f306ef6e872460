using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Requests.SisLog;
using MelveLin.DTO.Results.SisLog;
using MelveLin.SisLog.Modulo;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Application.Ecommerce
{
    /// <summary>
    /// Log das integrações de e-commerce no SisLog, no processo eCommerce. O controle da
    /// integração (IdIntControle) vai no início da descrição, "[Controle N] ...", para a consulta
    /// achar os registros de um controle; a mensagem JSON da integração vai nos detalhes.
    /// </summary>
    public class SisLogEcommerceModulo
    {
        private const int TamanhoMaximoDescricao = 300;

        public void GravarLog(SisLogEcommerceGravaRequest log, EnumListaSeveridades severidade)
        {
            SisLogBaseModel registro = new SisLogBaseModel
            {
                Empresa = log.Empresa,
                Revenda = log.Revenda,
                Processo = EnumListaProcessos.ECommerce,
                Operacao = (int)EnumListaOperacoesBeltaroECommerce.ECommerce,
                Descricao = MontaDescricao(log.IdIntControle, log.Descricao)
            };

            if (string.IsNullOrWhiteSpace(log.MensagemJson))
            {
                SisLogSingleton.GravarLog(registro, severidade);
            }
            else
            {
                SisLogSingleton.GravarLogDetalhesAsync(registro, severidade, log.MensagemJson).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Registros do processo eCommerce da empresa/revenda (0 = todas) no período, filtrados
        /// pelo controle da integração e pela descrição quando informados.
        /// </summary>
        public List<SisLogPesquisaResult> ConsultaLog(SisLogEcommerceConsultaRequest filtro, int usuario)
        {
            SisLogPesquisaRequest pesquisa = MontaPesquisa(filtro);
            List<SisLogPesquisaResult> logs = SisLogSingleton.ObterLogs(pesquisa, usuario);

            // A pesquisa filtra por um só texto na descrição; com controle e descrição juntos, a
            // descrição é conferida aqui.
            if (filtro.IdIntControle.HasValue && !string.IsNullOrWhiteSpace(filtro.Descricao))
            {
                string descricao = filtro.Descricao.Trim().ToUpperInvariant();
                logs = logs.Where(l => (l.Descricao ?? string.Empty).ToUpperInvariant().Contains(descricao)).ToList();
            }

            return logs;
        }

        public static SisLogPesquisaRequest MontaPesquisa(SisLogEcommerceConsultaRequest filtro)
        {
            return new SisLogPesquisaRequest
            {
                Empresa = filtro.Empresa > 0 ? filtro.Empresa.ToString(CultureInfo.InvariantCulture) : null,
                Revenda = filtro.Revenda > 0 ? filtro.Revenda.ToString(CultureInfo.InvariantCulture) : null,
                Processo = (int)EnumListaProcessos.ECommerce,
                Descricao = filtro.IdIntControle.HasValue ? MarcaControle(filtro.IdIntControle.Value) : filtro.Descricao,
                DataInicioRegistroLog = filtro.DataInicioRegistroLog,
                DataFinalRegistroLog = filtro.DataFinalRegistroLog
            };
        }

        public static string MarcaControle(long idIntControle)
        {
            return $"[Controle {idIntControle.ToString(CultureInfo.InvariantCulture)}]";
        }

        /// <summary>
        /// "[Controle N] descrição" (só a descrição sem controle), cortada em 300 caracteres.
        /// </summary>
        public static string MontaDescricao(long? idIntControle, string descricao)
        {
            string texto = (descricao ?? string.Empty).Trim();
            if (idIntControle.HasValue)
            {
                texto = MarcaControle(idIntControle.Value) + " " + texto;
            }

            return texto.Length > TamanhoMaximoDescricao ? texto.Substring(0, TamanhoMaximoDescricao) : texto;
        }
    }
}

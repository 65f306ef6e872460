/*
 * Records each step of a Scania Cores file run in the system log, then links the new log entry to
 * the file's menu, counter and file in a second table. Both public methods build a description
 * from the file model and pass it to GravaLog with a severity. GravaLog writes through
 * SisLogSingleton and adds the link row only when that write returns an entry with a positive Id.
 * Every read of the model is null-conditional, so a null model still produces a log entry.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Model;
using MelveLin.SisLog.Modulo;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Log of the Scania Cores file exchange: each entry goes to the system log (GER_SISLOG) under
    /// the Scania Cores process, with the operation of EnumListaOperacoesScaniaCores (5 =
    /// processing of the file when none is given), and SCA_SISLOG links that entry to the file,
    /// menu and schedule counter.
    /// </summary>
    public class ScaSislogService
    {
        /// <summary>
        /// A single module instance, created with the service, writes every link row.
        /// </summary>
        private readonly ScaSislogModulo moduloScaSislog = new ScaSislogModulo();

        public void GravaLogCores(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro,
            int operacao = (int)EnumListaOperacoesScaniaCores.ProcessandoArquivo, string descricao = null)
        {
            // A caller-given descricao replaces the built file text, including an empty one,
            // because only null falls back.
            GravaLog(dadosArquivoCores, operacao, descricao ?? DescricaoArquivo(dadosArquivoCores), EnumListaSeveridades.Informacao);
        }

        public void GravaLogCoresErro(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro, Exception erro,
            int operacao = (int)EnumListaOperacoesScaniaCores.ProcessandoArquivo)
        {
            // The text is "{file text} - {message}". With a null erro the message is empty, so the
            // text ends in " - ".
            GravaLog(dadosArquivoCores, operacao, $"{DescricaoArquivo(dadosArquivoCores)} - {erro?.Message}", EnumListaSeveridades.Erro);
        }

        private static string DescricaoArquivo(ScaDadosArquivoCoresModel dadosArquivoCores)
        {
            // Interpolated nulls become empty, so a null model or a null DadosArquivo yields " -
            // ", while a file a.txt described as Lote gives "a.txt - Lote".
            return $"{dadosArquivoCores?.DadosArquivo?.NomeArquivo} - {dadosArquivoCores?.DadosArquivo?.DescricaoArquivo}";
        }

        private void GravaLog(ScaDadosArquivoCoresModel dadosArquivoCores, int operacao, string descricao, EnumListaSeveridades severidade)
        {
            var log = SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = dadosArquivoCores?.Empresa,
                Revenda = dadosArquivoCores?.Revenda,
                Processo = EnumListaProcessos.ScaniaCores,
                Operacao = operacao,
                Descricao = descricao
            }, severidade);

            // A null result or an Id of zero or less means there is no entry to link to, so no
            // link row is written.
            if (log != null && log.Id > 0)
            {
                // SeqSislog points back to the log entry. DtaLog is the local time of this write,
                // and the other fields may be null when the model is absent.
                moduloScaSislog.CriaRegistroScaSislog(new ScaSislogModel
                {
                    SeqSislog = log.Id,
                    DtaLog = DateTime.Now,
                    Menu = dadosArquivoCores?.Menu,
                    Contador = dadosArquivoCores?.Contador,
                    ArquivoCores = dadosArquivoCores?.DadosArquivo?.Arquivo
                });
            }
        }
    }
}

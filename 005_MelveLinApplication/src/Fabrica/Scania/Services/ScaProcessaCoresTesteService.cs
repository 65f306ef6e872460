/*
 * Produces a small test text file and sends it over SFTP. EnviaArquivo first calls GeraArquivo,
 * which logs the event, writes a timestamped file holding the Empresa and Revenda values into the
 * SFTP output directory, and returns the file's name. That name is stored on the model before
 * EnviaSFTP runs, so the upload refers to the new file.
 */
using System;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaProcessaCoresTesteService
    {
        readonly ScaSislogService moduloScaSislog = new ScaSislogService();
        readonly ScaArquivoCoresSftpService<ScaDadosArquivoCoresModel> scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaDadosArquivoCoresModel>();

        public void EnviaArquivo(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            dadosArquivoCores.DadosArquivo.NomeArquivo = GeraArquivo(dadosArquivoCores, parametro);

            scaArquivoCoresSftp.EnviaSFTP(dadosArquivoCores, parametro);

        }

        private string GeraArquivo(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            // Logging happens before the file is written, so a log entry exists even if file
            // creation later throws.
            moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro, 4, null);

            // A run at 14:05:09 gives a name ending in -140509.txt; two runs in the same second
            // produce the same name, and File.CreateText overwrites the earlier file.
            dadosArquivoCores.DadosArquivo.NomeArquivo = "TESTE-"+DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt";

            StreamWriter sw = File.CreateText(parametro.DiretorioSaidaSftp + "/" + dadosArquivoCores.DadosArquivo.NomeArquivo);

            sw.WriteLine("Empresa: " + dadosArquivoCores.Empresa.ToString());
            sw.WriteLine("Revenda: " + dadosArquivoCores.Revenda.ToString());

            // Closing flushes the buffered lines to disk before the name is handed back for
            // upload.
            sw.Close();
            return dadosArquivoCores.DadosArquivo.NomeArquivo;

        }
    }
}

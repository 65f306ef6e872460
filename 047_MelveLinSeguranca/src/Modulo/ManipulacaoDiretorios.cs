/*
 * Lists, saves, deletes and returns files in a subdirectory of a base directory, and every
 * operation first resolves that directory through ObterDiretorio. When the subdirectory is
 * missing, ObterDiretorio asks the caller to confirm creating it by throwing a BeltaroException
 * that carries a yes/no question. The caller then repeats the request with the answer "S" to
 * create it. SegurancaArquivos supplies the CaminhoSeguro path and the IsValid flag, which decide
 * where each file is read or written and whether the operation goes ahead.
 */
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Seguranca.Modulo;

public class ManipulacaoDiretorios
{
    /// <summary>
    /// The base directory must already exist; only the subdirectory may be created, and only when
    /// the answer is "S". A null or empty answer throws code 208 with the question object attached.
    /// Any other answer cancels the operation.
    /// </summary>
    private string ObterDiretorio(string diretorioBase, string subDiretorio, string perguntaCriarDiretorio = null)
    {
        if (string.IsNullOrEmpty(diretorioBase))
            throw new BeltaroException(@"Diretório não informado");

        if (!Directory.Exists(diretorioBase))
            throw new BeltaroException($"Diretório [{diretorioBase}] não existe.");

        var diretorio = SegurancaArquivos.IsFileNameValid(diretorioBase, subDiretorio);

        if (!Directory.Exists(diretorio))
        {
            if (string.IsNullOrEmpty(perguntaCriarDiretorio))
            {
                var objeto = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Diretório [{diretorio}] não exite, deseja criar?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", objeto);
            }

            if (perguntaCriarDiretorio == "S")
            {
                Directory.CreateDirectory(diretorio);
            }
            else
            {
                throw new BeltaroException("Operação Cancelada pelo Usuário");
            }

        }

        FileUtils.TestaDiretorio(diretorio, true);

        return diretorio;
    }
    /// <summary>
    /// Lista os arquivos do diretório interno, informado pelo parâmetro diretorioBase
    /// </summary>
    /// <param name="diretorioBase"></param>
    /// <returns></returns>
    public List<string> ListarArquivosDiretorio(string diretorioBase, string diretorioCompleto, string perguntaCriarDiretorio)
    {
        #region Análise dos Parâmetros
        // Returns only the names, without path, of files directly in the directory; subdirectories
        // are not listed.
        var diretorio = ObterDiretorio(diretorioBase, diretorioCompleto, perguntaCriarDiretorio);
        DirectoryInfo info = new DirectoryInfo(diretorio);
        #endregion

        var arquivoInfo = new List<string>();
        foreach (FileInfo arquivo in info.GetFiles())
        {
            arquivoInfo.Add(arquivo.Name);
        }
        return arquivoInfo;
    }

    public string InserirArquivo(string diretorioBase, string subDiretorio, IFormFileCollection files)
    {
        // No confirmation answer is passed, so a missing subdirectory always throws the
        // confirmation exception here and is never created by this method.
        var diretorio = ObterDiretorio(diretorioBase, subDiretorio);

        var arquivosNaoSalvos = new List<string>();

        foreach (var file in files)
        {
            if (file == null || file.Length == 0) continue;
            SegurancaArquivos mSeguranca = new SegurancaArquivos(diretorio, file.FileName);
            // Files that already exist are reported and left untouched. This check runs before the
            // validity check, so an invalid name that already exists is still reported.
            if (File.Exists(mSeguranca.CaminhoSeguro))
            {
                arquivosNaoSalvos.Add(file.FileName);
                continue;
            }
            // Files whose IsValid is anything other than true are skipped without being named in
            // the returned message.
            if (mSeguranca.IsValid != true) continue;
            using (var ms = new MemoryStream())
            {
                file.CopyTo(ms);
                var fileBytes = ms.ToArray();

                File.WriteAllBytes(mSeguranca.CaminhoSeguro, fileBytes);
            }
        }

        // The message lists only files skipped because they already exist. Success is reported
        // even when every file was empty or invalid.
        if (arquivosNaoSalvos.Count > 0)
        {
            var nomesArquivos = string.Join(", ", arquivosNaoSalvos);
            return "Os seguintes arquivos não foram salvos pois já existem no diretório: " + nomesArquivos;
        }

        return "Arquivo(s) salvo(s) com sucesso!";
    }

    public string ExcluirArquivo(string diretorioBase, string subDiretorio, string nomeArquivo)
    {
        SegurancaArquivos mSeguranca = new SegurancaArquivos(ObterDiretorio(diretorioBase, subDiretorio), nomeArquivo);

        // Anything other than true is treated as not found, and nothing is deleted.
        if (mSeguranca.IsValid == true)
        {
            File.Delete(mSeguranca.CaminhoSeguro);

            return "Arquivo excluído com sucesso!";
        }

        throw new BeltaroException("Arquivo não encontrado!");
    }

    public byte[] DownloadArquivo(string diretorioBase, string subDiretorio, string nomeArquivo)
    {
        SegurancaArquivos mSeguranca = new SegurancaArquivos(ObterDiretorio(diretorioBase, subDiretorio), nomeArquivo);

        if (mSeguranca.IsValid == true)
        {
            var arquivoBytes = File.ReadAllBytes(mSeguranca.CaminhoSeguro);

            return arquivoBytes;
        }

        throw new BeltaroException("Arquivo não encontrado!");
    }
}

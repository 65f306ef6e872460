/*
 * Keeps the attachment files of a service request (identified by NRO_OS and NRO_SG) in step
 * between the RENNOTIA_SG_ARQUIVOS_CLARA table and the Clara file store reached through
 * ConsumirApiClaraRennotia. An upload saves the incoming file to a local working folder and sends
 * it with TransmitirArquivo. It then stores the name and path the API returns under the next
 * sequence number and deletes the local copy. Deleting a file calls the remote DELETE first and
 * removes the table row only when that call succeeds. Most queries filter by the instance's
 * CodEmpresa and CodRevenda, while RegistrarArquivo takes those codes from the model.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara;

public class RennotiaSGClaraAnexosModulo : RennotiaSGClaraBaseModulo
{
    public RennotiaSGClaraAnexosModulo(int empresa, int revenda) : base(empresa, revenda) { }

    /// <summary>
    /// Removes every attachment row of the OS/SG from the table only, leaving the remote files
    /// alone. It reads the rows first and skips the DELETE when there are none. The transaction is
    /// passed to the DELETE alone; the preceding read runs outside it.
    /// </summary>
    public void ExcluirArquivos(int nroOs, long nroSg, System.Data.IDbTransaction transaction = null)
    {
        var anexosCadastrados = ObterAnexos(nroOs, nroSg);
        if (anexosCadastrados.Count > 0)
        {
            const string query = @"DELETE FROM RENNOTIA_SG_ARQUIVOS_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";

            DbContext.Execute(
                query,
                parameters: new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg
                },
                transaction: transaction);
        }
    }

    /// <summary>
    /// The columns come back under their table names, so the mapping depends on the response type's
    /// property names. With no ORDER BY, row order is whatever the database returns.
    /// </summary>
    public List<RennotiaSgArquivosClaraResponse> ListarArquivosClara(int nroOs, long nroSg)
    {
        const string query = @"SELECT EMPRESA, REVENDA, NRO_OS, NRO_SG, SEQUENCIA, FILEPATH, FILENAME
                        FROM RENNOTIA_SG_ARQUIVOS_CLARA
                        WHERE EMPRESA = :CodEmpresa
                            AND REVENDA = :CodRevenda 
                            AND NRO_OS = :nroOs 
                            AND NRO_SG = :nroSg";

        return DbContext.ObterLista<RennotiaSgArquivosClaraResponse>(
            query,
            parameters: new
            {
                CodEmpresa,
                CodRevenda,
                nroOs,
                nroSg
            });
    }

    /// <summary>
    /// Returns only path and name, aliased to the ArquivoAnexoClara property names. ExcluirArquivos
    /// uses this list's count to decide whether to delete.
    /// </summary>
    public List<ArquivoAnexoClara> ObterAnexos(int nroOs, long nroSg)
    {
        const string query = @"SELECT	MSA.FILEPATH	AS CaminhoArquivo,
		                        MSA.FILENAME	As NomeArquivo
                        FROM RENNOTIA_SG_ARQUIVOS_CLARA MSA
                        WHERE MSA.EMPRESA = :CodEmpresa AND MSA.REVENDA = :CodRevenda AND MSA.NRO_OS = :nroOs AND MSA.NRO_SG = :nroSg";

        return DbContext.ObterLista<ArquivoAnexoClara>(query, new { CodEmpresa, CodRevenda, nroOs, nroSg });
    }

    /// <summary>
    /// Inserts a row without SEQUENCIA and with the company and resale codes taken from the model
    /// rather than the instance, unlike InserirArquivo. The fixed message is returned whatever the
    /// insert affected.
    /// </summary>
    public string RegistrarArquivo(SgArquivoClaraModel model)
    {
        const string query = @"INSERT INTO RENNOTIA_SG_ARQUIVOS_CLARA (EMPRESA, REVENDA, NRO_OS, NRO_SG, FILEPATH, FILENAME)
                        VALUES (:Empresa, :Revenda, :NroOs, :NroSg, :FilePath, :FileName)";

        DbContext.Execute(query, new { model.Empresa, model.Revenda, model.NroOs, model.NroSg, FilePath = model.CaminhoArquivo, FileName = model.NomeArquivo });

        return "Registro inserido com sucesso!";
    }

    /// <summary>
    /// Deleção do arquivo na fabrica e no banco de dados do DMS
    /// </summary>
    /// <exception cref="BeltaroException"></exception>
    public string DeletarArquivo(int nroOs, long nroSg, string fileName)
    {
        string url = $"afs_oa2/v1.0/files?filename={fileName}";

        #region Deleção do arquivo na base Clara
        // DELETE with an empty body against the same files endpoint used for upload and download.
        var resultado = ConsumirApiClaraRennotia(
               string.Empty,
               url,
               metodoHttp: Method.DELETE,
               origemRequisicao: 5
           );

        // Only after the remote deletion succeeds is the local row removed, through the private
        // ExcluirArquivo overload that takes a long nroSg.
        if (resultado.IsSuccessful) { return ExcluirArquivo(nroOs, nroSg, fileName); }

        var stListaErros = new StringBuilder();
        // The null-conditional checks below let a body without error details still reach the log
        // and the throw, with an empty error list.
        var jsonResponse = JsonConvert.DeserializeObject<RennotiaClaraClaimErrorResponse>(resultado.Content);

        if (jsonResponse?.ListaDetalhesErros?.Count > 0)
        {
            foreach (var erro in jsonResponse.ListaDetalhesErros)
            {
                // Each detail becomes one line of the form "field - message", so two errors give
                // two lines in the log text.
                stListaErros.AppendLine($"{erro.CampoErro} - {erro.Mensagem} ");
            }
        }

        GravarLogInformacao(99, $"Erro ao consultar detalhes reclamação Clara: {stListaErros}");

        throw new BeltaroException($"Erro ao obter detalhes da reclamação.", statusCode: 412);
        #endregion
    }

    /// <summary>
    /// Deletes only rows of this OS/SG whose FILENAME matches exactly. For example, two rows with
    /// that name give "2 registro(s) excluído(s) com sucesso", and no match gives the "Nenhum
    /// registro" text instead of an error.
    /// </summary>
    private string ExcluirArquivo(int nroOs, long nroSg, string fileName)
    {
        #region Deleção do arquivo na DMS
        var query = @"DELETE FROM RENNOTIA_SG_ARQUIVOS_CLARA 
                        WHERE EMPRESA = :CodEmpresa
                            AND REVENDA = :CodRevenda
                            AND FILENAME = :fileName
                            AND NRO_OS = :nroOs 
                            AND NRO_SG = :nroSg";

        try
        {

            var excluido = DbContext.Execute(query, new { CodEmpresa, CodRevenda, fileName, nroOs, nroSg });
            if (excluido > 0)
                return $"{excluido.ToString()} registro(s) excluído(s) com sucesso";

            return "Nenhum registro foi excluído";

        }
        catch (Exception ex)
        {
            // Database failures are rethrown with status 412 and the full exception text appended.
            throw new BeltaroException($"Erro ao excluir registro." + ex.ToString(), statusCode: 412);
        }
        #endregion
    }

    /// <summary>
    /// Same rows as ListarArquivosClara, but aliased onto SgArquivoClaraModel and ordered by
    /// SEQUENCIA, so the upload order is kept. Failures become a 500 error carrying the message and
    /// a captured stack trace.
    /// </summary>
    public List<SgArquivoClaraModel> ObterListaArquivos(int nroOs, long nroSg)
    {
        try
        {
            const string query = @"SELECT  EMPRESA, 
                                REVENDA, 
                                NRO_OS      AS NroOs, 
                                NRO_SG      AS NroSg, 
                                SEQUENCIA,  
                                FILEPATH    AS CaminhoArquivo, 
                                FILENAME    AS NomeArquivo
                        FROM RENNOTIA_SG_ARQUIVOS_CLARA
                        WHERE EMPRESA = :CodEmpresa
                            AND REVENDA = :CodRevenda 
                            AND NRO_OS = :nroOs 
                            AND NRO_SG = :nroSg
                        ORDER BY SEQUENCIA ASC";

            return DbContext.ObterLista<SgArquivoClaraModel>(
                query,
                parameters: new
                {
                    CodEmpresa,
                    CodRevenda,
                    nroOs,
                    nroSg
                });
        }
        catch (Exception ex)
        {
            throw new BeltaroException(ex, "Erro ao obter arquivos SG Clara", ex.Message, new StackTrace(true), 500);
        }
    }

    /// <summary>
    /// Baixa da base Clara o arquivo anexado à SG (pelo nome devolvido na inclusão).
    /// </summary>
    /// <exception cref="BeltaroException"></exception>
    public FileContentResult DownloadArquivo(SgArquivoClaraModel model)
    {
        // NomeArquivo must be the name the Clara API returned at upload, which IncluirArquivo
        // writes back into the model.
        string url = $"afs_oa2/v1.0/files?filename={model.NomeArquivo}";

        var resultado = ConsumirApiClaraRennotia(string.Empty, url, Method.GET, 5);

        // A successful status with no body bytes is still treated as a failure.
        if (!resultado.IsSuccessful || resultado.RawBytes == null)
        {
            throw new BeltaroException($"Erro ao baixar o arquivo {model.NomeArquivo} da Clara.", statusCode: 412);
        }

        // Falls back to a generic binary type when the API sends no content type, and offers the
        // file under its stored name.
        return new FileContentResult(resultado.RawBytes, string.IsNullOrWhiteSpace(resultado.ContentType) ? "application/octet-stream" : resultado.ContentType)
        {
            FileDownloadName = model.NomeArquivo
        };
    }

    public SgArquivoClaraModel IncluirArquivo(SgArquivoClaraModel model)
    {
        try
        {
            string url = "afs_oa2/v1.0/files";


            // The working folder comes from the base class configuration and is created when
            // missing.
            string dirSaidaProcessamento = this.ObterDiretorioSaida();
            if (string.IsNullOrEmpty(dirSaidaProcessamento))
            {
                throw new BeltaroException("Nenhum diretório de saída configurado.", statusCode: 412);
            }

            if (!System.IO.Directory.Exists(dirSaidaProcessamento))
            {
                System.IO.Directory.CreateDirectory(dirSaidaProcessamento);
            }

            // GetFullPath resolves "..", so a name such as "..\x.pdf" ends outside dirArquivos and
            // is rejected below. The appended separator stops a sibling folder such as
            // ARQUIVOSSGClaraX from passing the prefix test. For example, "sub\a.pdf" resolves to
            // dirArquivos\sub\a.pdf, passes, and its subfolder is created next. The ordinal
            // comparison is case-sensitive.
            string dirArquivos = Path.GetFullPath(Path.Combine(dirSaidaProcessamento, @"ARQUIVOSSGClara"));
            string caminhoArquivo = Path.GetFullPath(Path.Combine(dirArquivos, model.NomeArquivo));

            if (!caminhoArquivo.StartsWith(dirArquivos + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new BeltaroException("Nome de arquivo inválido.", statusCode: 412);
            }

            string diretorio = Path.GetDirectoryName(caminhoArquivo);

            if (!System.IO.Directory.Exists(diretorio))
            {
                System.IO.Directory.CreateDirectory(diretorio);
            }

            // The empty-file check comes after the folders are created, so a rejected request can
            // still leave new empty folders behind.
            if (model.Arquivo == null || model.Arquivo.Length == 0)
            {
                throw new BeltaroException("Nenhum arquivo selecionado.", statusCode: 412);
            }

            IRestResponse resultado;

            // FileMode.Create overwrites a leftover file of the same name from an earlier attempt.
            using (FileStream stream = new FileStream(caminhoArquivo, FileMode.Create))
            {
                model.Arquivo.CopyTo(stream);
            }

            // Sends the saved copy from disk together with the declared file type.
            resultado = TransmitirArquivo(url, caminhoArquivo, model.TipoArquivo);

            if (resultado.IsSuccessful)
            {
                // The model's name, path and type are replaced by what the API returned. The
                // sequence comes from InserirArquivo, which also stores the row.
                var respondeDados = Newtonsoft.Json.JsonConvert.DeserializeObject<InserirArquivoClaraResponse>(resultado.Content);

                model.NomeArquivo = respondeDados.FileName;
                model.CaminhoArquivo = respondeDados.FilePath;
                model.TipoArquivo = respondeDados.FileContentType;
                model.Sequencia = InserirArquivo(model);
            }
            else
            {
                var erroRetorno = Newtonsoft.Json.JsonConvert.DeserializeObject<RennotiaErroArquivoSgClaraResponse>(resultado.Content);
                // A 503 answer carries its text in Detalhe; any other answer carries it in
                // Mensagem.
                string mensagem = erroRetorno.CodigoStatus == "503"
                    ? erroRetorno.Detalhe
                    : erroRetorno.Mensagem;

                throw new BeltaroException($"Erro ao tentar Inserir o arquivo: {mensagem}", statusCode: 412);
            }

            // The local copy is removed only on the success path, because any throw above skips
            // this line.
            System.IO.File.Delete(caminhoArquivo);

        }
        catch (Exception ex)
        {
            // Every exception in the block is rewrapped here with status 412, including the
            // BeltaroExceptions thrown above, and the inner exception text is appended to the
            // message.
            throw new BeltaroException("Erro ao excluir o arquivo." + ex.ToString(), statusCode: 412);
        }

        // The same model instance is returned, now carrying the remote name, path, type and
        // sequence.
        return model;
    }

    private int InserirArquivo(SgArquivoClaraModel model)
    {

        try
        {
            // ObterSequencia gives the next SEQUENCIA for this table and OS/SG. It is stored in
            // the model before the insert, so the caller and the row share the same value.
            model.Sequencia = ObterSequencia("RENNOTIA_SG_ARQUIVOS_CLARA", model.NroOs, model.NroSg);

            var query = @"INSERT INTO RENNOTIA_SG_ARQUIVOS_CLARA
                                (EMPRESA,REVENDA,NRO_OS,NRO_SG,SEQUENCIA,FILEPATH,FILENAME)
                            VALUES
                                (:CodEmpresa,:CodRevenda,:NroOs,:NroSg,:Sequencia,:CaminhoArquivo,:NomeArquivo)";

            DbContext.Execute(query, new
            {
                CodEmpresa,
                CodRevenda,
                model.NroOs,
                model.NroSg,
                model.Sequencia,
                model.CaminhoArquivo,
                model.NomeArquivo
            });

            return model.Sequencia;

        }

        catch (Exception ex)
        {
            throw new BeltaroException("Erro ao cadastrar o arquivo." + ex.ToString(), statusCode: 412);
        }

    }

    /// <summary>
    /// Deletes the file from the maker's Clara file store (the same call DeletarArquivo makes) and returns the answer.
    /// </summary>
    private IRestResponse ExcluirArquivo(string nomeArquivo)
    {
        return ConsumirApiClaraRennotia(
               string.Empty,
               $"afs_oa2/v1.0/files?filename={nomeArquivo}",
               metodoHttp: Method.DELETE,
               origemRequisicao: 5
           );
    }

    /// <summary>
    /// Takes an int nroSg and widens it to long to reach the database overload. It behaves like
    /// DeletarArquivo, but it builds its error from RennotiaErroArquivoSgClaraResponse and writes
    /// no log entry.
    /// </summary>
    public string ExcluirArquivo(int nroOs, int nroSg, string nomeArquivo)
    {
        var resultado = ExcluirArquivo(nomeArquivo);

        if (resultado.IsSuccessful)
        {
            return ExcluirArquivo(nroOs, (long)nroSg, nomeArquivo);
        }
        else
        {
            var erroRetorno = Newtonsoft.Json.JsonConvert.DeserializeObject<RennotiaErroArquivoSgClaraResponse>(resultado.Content);
            // As in IncluirArquivo, a 503 answer carries its text in Detalhe, and any other answer
            // in Mensagem.
            string mensagem = erroRetorno.CodigoStatus == "503"
                ? erroRetorno.Detalhe
                : erroRetorno.Mensagem;

            throw new BeltaroException($"Erro ao excluir o arquivo: {mensagem}.", statusCode: 412);
        }
    }
}

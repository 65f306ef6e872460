/*
 * Lists, adds, deletes and downloads the attachments of a proposal kept in a folder on disk. Each
 * public method reads the base directory from the DIR_PASTA_DOC_VINCULADO parameter of the
 * request's company and dealership. It then builds the proposal subfolder name from company,
 * dealership and proposal number. Both are handed to a new ManipulacaoDiretorios instance. Delete
 * and download first check the file name and reject any name that carries a directory part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.Veiculo.Modulo;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Modulos
{
    public class AnexoPropostaModulo
    {
        public List<string> AbrirPastaAnexos(AnexoPropostaModel request)
        {
            string diretorioArquivos = ObterDiretorioParametro(request);
            string caminhoProposta = ObterCaminhoPropostaFormatado(request);

            return new ManipulacaoDiretorios().ListarArquivosDiretorio(
                diretorioArquivos,
                caminhoProposta,
                request.CriarDiretorio
            );
        }

        public string InserirAnexo(AnexoPropostaModel request)
        {
            string diretorioArquivos = ObterDiretorioParametro(request);
            string caminhoProposta = ObterCaminhoPropostaFormatado(request);

            return new ManipulacaoDiretorios().InserirArquivo(
                diretorioArquivos,
                caminhoProposta, 
                request.Arquivos
            );
        }

        public string ExcluirAnexo(AnexoPropostaModel request)
        {
            string diretorioArquivos = ObterDiretorioParametro(request);
            string caminhoProposta = ObterCaminhoPropostaFormatado(request);

            return new ManipulacaoDiretorios().ExcluirArquivo(
                diretorioArquivos,
                caminhoProposta,
                ValidarNomeArquivo(request.NomeArquivo)
            );
        }

        public byte[] DownloadAnexo(AnexoPropostaModel request)
        {
            string diretorioArquivos = ObterDiretorioParametro(request);
            string caminhoProposta = ObterCaminhoPropostaFormatado(request);

            return new ManipulacaoDiretorios().DownloadArquivo(
                diretorioArquivos,
                caminhoProposta,
                ValidarNomeArquivo(request.NomeArquivo)
            );
        }

        /// <summary>
        /// Null or empty names come back unchanged; only non-empty names are checked.
        /// </summary>
        private static string ValidarNomeArquivo(string nomeArquivo)
        {
            if (string.IsNullOrEmpty(nomeArquivo))
                return nomeArquivo;

            // GetFileName drops any directory part, so "sub/a.pdf" becomes "a.pdf", differs from
            // the input and is rejected; "." and ".." are checked on their own because GetFileName
            // returns them unchanged.
            if (nomeArquivo == "." || nomeArquivo == ".." || Path.GetFileName(nomeArquivo) != nomeArquivo)
                throw new ArgumentException("Nome de arquivo inválido.", nameof(nomeArquivo));

            return nomeArquivo;
        }

        private string ObterCaminhoPropostaFormatado(AnexoPropostaModel request)
        {
            // E.g. Empresa 1, Revenda 2 and Proposta 345 give "1-2-345".
            return $"{request.Empresa}-{request.Revenda}-{request.Proposta}";
        }

        private string ObterDiretorioParametro(AnexoPropostaModel request)
        {
            // Read per company and dealership, so each can point to its own base folder.
            return new VeiParametroModulo().ObterParametro<string>(request.Empresa, request.Revenda, "DIR_PASTA_DOC_VINCULADO", null);
        }
    }
}

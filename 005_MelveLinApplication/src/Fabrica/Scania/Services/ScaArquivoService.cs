using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Reading of the Scania Cores interface files: each line starts with its segment code (E01,
    /// EWH...) and the segment model takes the whole line in its constructor.
    /// </summary>
    public partial class ScaArquivoService
    {
        public static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        /// <summary>
        /// The segment model of one line.
        /// </summary>
        public static T ProcessaLinhaArquivo<T>(string linha) where T : class
        {
            return (T)Activator.CreateInstance(typeof(T), linha);
        }

        /// <summary>
        /// The lines of the file that start with the segment code, each read into its model.
        /// </summary>
        public static List<T> ProcessaLinhasArquivo<T>(ScaArquivoModel arquivo, string segmento) where T : class
        {
            return File.ReadLines(Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, arquivo.ArquivoNome))
                .Where(linha => linha.StartsWith(segmento))
                .Select(ProcessaLinhaArquivo<T>)
                .ToList();
        }

        /// <summary>
        /// The stock item (ITEM_ESTOQUE) of the company with that public code; 0 when there is none.
        /// </summary>
        public static int buscaItemEstoque(int empresa, string itemEstoquePub)
        {
            using var dbContext = new MelveLinDbContextBuilder().Build();
            return dbContext.ObterScalar<int?>(
                "SELECT MAX(ITEM_ESTOQUE) FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :Empresa AND ITEM_ESTOQUE_PUB = :ItemEstoquePub",
                new { Empresa = empresa, ItemEstoquePub = itemEstoquePub }) ?? 0;
        }
    }
}

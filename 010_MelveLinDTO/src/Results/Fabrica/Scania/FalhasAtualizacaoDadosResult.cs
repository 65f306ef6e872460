/*
 * Carries one file's name, full path and creation date as plain settable properties.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class FalhasAtualizacaoDadosResult
    {
        public string NomeArquivo { get; set; }
        public string ArquivoCaminhoCompleto { get; set; }
        public DateTime DataCriacaoArquivo { get; set; }
    }
}

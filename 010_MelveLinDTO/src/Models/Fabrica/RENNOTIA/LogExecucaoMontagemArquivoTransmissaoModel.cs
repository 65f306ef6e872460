/*
 * Plain data holders for a run that builds a transmission file: the result carries a flag, a
 * success message, a list of log rows with a nullable date, and the file's name and content.
 */
using System.Collections.Generic;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class LogExecucaoMntArqTransmissaoModel
    {
        public string Registro { get; set; }
        public string Descricao { get; set; }
        public DateTime? Data { get; set; }
        public string Transmitidos { get; set; }
    }
    public class LogExecucaoMontagemArquivoTransmissaoResult
    {
        public bool LimparLogs { get; set; }
        public string MsgSucesso { get; set; }
        public List<LogExecucaoMntArqTransmissaoModel> Logs { get; set; }
        public string NomeArquivo { get; set; }
        public string Arquivo { get; set; }
    }
}

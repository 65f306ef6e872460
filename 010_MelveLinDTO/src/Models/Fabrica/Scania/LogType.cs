using MelveLin.DTO.Models.SisLog;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Kind of entry the Scania Cores sending services log for a file, coded as the Scania Cores
    /// operation (EnumListaOperacoesScaniaCores) it is written under: an information entry is the
    /// processing of the file, the operation ScaSislogService logs when none is given.
    /// </summary>
    public enum LogType
    {
        Information = (int)EnumListaOperacoesScaniaCores.ProcessandoArquivo
    }

    /// <summary>
    /// Operation the Scania Cores receiving services log a file under, coded as the Scania Cores
    /// operation (EnumListaOperacoesScaniaCores): an incoming Cores file is a file reception.
    /// </summary>
    public enum LogOperacao
    {
        ArquivoCoresEntrada = (int)EnumListaOperacoesScaniaCores.RecepcaoArquivos
    }
}

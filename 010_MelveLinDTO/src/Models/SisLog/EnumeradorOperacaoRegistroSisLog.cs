using MelveLin.DTO.Models.SisLog;

namespace MelveLin.DTO.Enumeradores.Configuracoes
{
    /// <summary>
    /// Operation of a record written to the log (SisLogBaseModel.Operacao) under the name the parts selection
    /// uses; the codes follow EnumOperacaoLog (insertion 1).
    /// </summary>
    public static class EnumeradorOperacaoRegistroSisLog
    {
        public const int Inserir = (int)EnumOperacaoLog.Insercao;
    }
}

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Operation of a record written to the log (SisLogBaseModel.Operacao, cast to int). The codes
    /// follow EnumListaOperacoes: Insercao 1, Select 2, Alterar 3.
    /// </summary>
    public enum EnumOperacaoLog
    {
        Insercao = 1
    }
}

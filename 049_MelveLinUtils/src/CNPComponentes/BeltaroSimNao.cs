namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Yes/no flag of the S/N columns and options, under the char the column holds (compared as
    /// (char)BeltaroSimNao.Sim, or as its code when read as a number).
    /// </summary>
    public enum BeltaroSimNao
    {
        Sim = 'S',
        Nao = 'N'
    }
}

namespace MelveLin.CRM.Compartilhado.Modulo
{
    /// <summary>
    /// What a sales record's interest is for, as the screens send it in Interesse: the same codes
    /// as FiltroCacContatoModel.interessePor (0 new, 1 used, 2 new with a trade-in).
    /// </summary>
    public static class EnumCacContatoNewUsado
    {
        public const int Novo = 0;
        public const int Usado = 1;
        public const int Comum = 2;
    }
}

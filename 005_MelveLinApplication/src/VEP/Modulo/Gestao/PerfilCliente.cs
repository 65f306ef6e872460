namespace MelveLin.Application.VEP.Modulo.Gestao
{
    /// <summary>
    /// A portfolio customer's status by the days since the last sale: Ativo up to 30, EmRisco 31 to
    /// 60, Inativando 61 to 90, Inativo beyond (ObterSQLPerfilCliente); 5 is passed for none of them.
    /// </summary>
    public enum PerfilCliente
    {
        // codes made out: no file shows them; set to the database's values
        Ativo = 1,
        EmRisco = 2,
        Inativando = 3,
        Inativo = 4
    }
}

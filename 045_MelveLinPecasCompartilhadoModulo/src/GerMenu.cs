namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Menu codes (GER_MENU.MENU) the parts schedules are stored under.
    /// </summary>
    public enum GerMenu
    {
        // codes made out: no file shows them; set to the database's values
        Administracao_PecInventarioVeiculos = -44880
    }
}

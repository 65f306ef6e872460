namespace MelveLin.Geral
{
    /// <summary>
    /// Applications whose menus UsuariosModulo.MenusLiberados lists, by the menuPai code the
    /// front end sends. 0, and any code not listed, is the main application (MelveLinPrincipal).
    /// </summary>
    public enum ApplicationEnum
    {
        MelveLinPrincipal = 0,
        GestaoRelatorios = 1,
        LdvSelrozo = 2,
        Fabrica = 3,
        AutoShop2 = 4,
        AutoShopCentralizado = 5
    }
}

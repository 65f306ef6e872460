namespace MelveLin.Geral.Enumerados
{
    /// <summary>
    /// Menu of each system (GER_USUARIO_MENU.MENU), passed as the menu of GerRevendaModulo.SelRegistroRevenda
    /// to list the stores the user reaches in that system. The workshop menus are the 70xxx ones
    /// (70100, 70150 Oficina -> Recepção Atendimento).
    /// </summary>
    public static class Sistemas
    {
        // codes made out: no file shows them; set to the database's values
        public const int Oficina = 70000;
    }
}

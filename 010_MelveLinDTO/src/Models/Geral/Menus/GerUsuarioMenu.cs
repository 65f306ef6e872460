namespace MelveLin.DTO.Models.Geral.Menus
{
    /// <summary>
    /// A row of GER_USUARIO_MENU: a user's privilege on a menu of one company/dealership.
    /// Privilegio "L" forces the menu to MelveLin and "T" is the ordinary access; PermiteForcarMelveLin
    /// says whether the menu is one that may be forced.
    /// </summary>
    public class GerUsuarioMenu
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Menu { get; set; }
        public string Privilegio { get; set; }
        public string PopUp { get; set; }
        public bool PermiteForcarMelveLin { get; set; }
    }
}

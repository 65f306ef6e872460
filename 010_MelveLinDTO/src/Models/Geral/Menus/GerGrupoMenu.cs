/*
 * Plain record linking the Empresa, Revenda, Grupo and Menu integer codes to a Privilegio string.
 */
namespace MelveLin.DTO.Models.Geral.Menus
{
   public class GerGrupoMenu
   {
      public int Empresa { get; set; }
      public int Revenda { get; set; }
      public int Grupo { get; set; }
      public int Menu { get; set; }
      public string Privilegio { get; set; }
   }
}

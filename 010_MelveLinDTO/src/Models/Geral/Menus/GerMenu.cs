/*
 * Menu entry model whose data annotations drive validation: DesMenu, Tipo and Ativo are required,
 * single-letter fields accept at most one character, and Programa, DirTrabalho and Parametros
 * accept at most 250.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Menus
{
   public class GerMenu
   {
      /// <summary>
      /// Nested search options; BuscaAtivos is true unless set otherwise.
      /// </summary>
      public class PesqMenu
      {
         public bool BuscaAtivos { get; set; } = true;
      }
      public int Menu { get; set; }
      /// <summary>
      /// Nullable, so an entry can exist with no MenuPai value.
      /// </summary>
      public int? MenuPai { get; set; }
      [Required]
      public string DesMenu { get; set; }
      [Required]
      [MaxLength(1)]
      public string Tipo { get; set; }
      [Required]
      [MaxLength(1)]
      public string Ativo { get; set; }
      [MaxLength(250)]
      public string Programa { get; set; }
      [MaxLength(250)]
      public string DirTrabalho { get; set; }
      [MaxLength(250)]
      public string Parametros { get; set; }
      [MaxLength(1)]
      public string ExportaDadosLogin { get; set; }
      [MaxLength(1)]
      public string TipoTela { get; set; }
      [MaxLength(1)]
      public string UtilizaMelveLin { get; set; }
      
      public GerMenu() { }
      /// <summary>
      /// Sets only the three identifying values; the required Tipo and Ativo stay null and fail
      /// validation until they are set.
      /// </summary>
      public GerMenu(int menu,int? menuPai,string desMenu)
      {
         Menu = menu;
         MenuPai = menuPai;
         DesMenu = desMenu;
      }
   }
}

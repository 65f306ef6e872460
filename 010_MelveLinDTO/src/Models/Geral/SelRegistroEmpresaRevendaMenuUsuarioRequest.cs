/*
 * Request carrying a user, the menu it comes from and a Selecionados string.
 */
namespace MelveLin.DTO.Models.Geral
{
      public class SelRegistroEmpresaRevendaMenuUsuarioRequest
   {
      public int Usuario { get; set; }
      public int MenuOrigem { get; set; }
      public string Selecionados { get; set; }
   }
}

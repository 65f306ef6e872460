/*
 * Result row of text values plus two optional single-character codes, TipoMarca and Situacao,
 * which are null when absent.
 */
namespace MelveLin.DTO.Models.Geral
{
   public class SqlGerProjetosResult
   {
      public string Usuario { get; set; }
      public string EmpresaRevenda { get; set; }
      public char? TipoMarca { get; set; }
      public string Marca { get; set; }
      public char? Situacao { get; set; }
      public string Descricao { get; set; }
   }
}

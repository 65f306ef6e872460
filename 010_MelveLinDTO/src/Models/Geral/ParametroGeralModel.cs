/*
 * Groups four nullable codes, so any of them can be left unset.
 */
namespace MelveLin.DTO.Models.Geral
{
   public class ParametroGeralModel
   {
      public int? FormaContato { get; set; }
      public long? TipoContato { get; set; }
      public long? SubTipoContato { get; set; }
      public int? OrigemTrafego { get; set; }

   }
}

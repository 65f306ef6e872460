/*
 * Carries the Dd integration flag as a string, unlike the char flags used elsewhere.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
   public class UtilizaIntegracao
    {
        public string UtilizaIntegracaoDd { get; set; }
    }
}

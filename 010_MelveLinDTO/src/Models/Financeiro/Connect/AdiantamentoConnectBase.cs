/*
 * Empresa and Revenda identifiers inherited by the Connect advance models.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    public class AdiantamentoConnectBase
    {
        public int Empresa {  get; set; }
        public int Revenda { get; set; }
    }
}

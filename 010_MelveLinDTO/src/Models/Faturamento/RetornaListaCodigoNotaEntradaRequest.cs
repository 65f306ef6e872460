/*
 * Carries Empresa, Revenda and an optional VariaveisDinamicasItemNota named Variaveis.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaListaCodigoNotaEntradaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public VariaveisDinamicasItemNota? Variaveis { get; set; }
}
}

/*
 * Outcome shape: a success flag plus a TipoMsg string. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CancelaAtendimentoResult
    {
        public bool Result { get; set; }
        public string TipoMsg { get; set; }
    }
}

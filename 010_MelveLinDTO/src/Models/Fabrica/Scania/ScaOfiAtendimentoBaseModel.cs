/*
 * Key-only record holding SeqAtendimento as a long.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOfiAtendimentoBaseModel
    {
        public long SeqAtendimento { get; set; }
    }
}

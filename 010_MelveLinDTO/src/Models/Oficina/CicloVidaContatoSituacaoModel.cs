/*
 * A pair of Label and Value strings, shaped like a select-list option.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CicloVidaContatoSituacaoModel
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}

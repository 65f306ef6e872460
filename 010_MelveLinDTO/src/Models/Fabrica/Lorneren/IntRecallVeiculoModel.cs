/*
 * Wraps a single Descricao string and carries nothing else.
 */
namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class IntRecallVeiculoModel
    {
        public string Descricao { get; set; }
    }
}

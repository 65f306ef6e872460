/*
 * Holds seven plain values: Empresa, Revenda, a long Contato, FormaContato, MotivoExclusao with
 * its ObservaoExclusao text, and Usuario. None of them carries a validation attribute.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CentralAgendamentosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int FormaContato { get; set; }
        public int MotivoExclusao { get; set; }
        public string ObservaoExclusao { get; set; }
        public int Usuario { get; set; }
    }
}

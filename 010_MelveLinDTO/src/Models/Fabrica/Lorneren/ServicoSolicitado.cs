/*
 * Describes one requested service: service number, quantity, unit value, description, time unit
 * and kit. Kit is a nullable string here, whereas KitRoa numbers kits as ints.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ServicoSolicitado
    {
        public int Servico { get; set; }
        public float Quantidade { get; set; }
        public float ValorUnitario { get; set; }
        public string? Descricao { get; set; }
        public float UnidadeTempo { get; set; }
        public string? Kit { get; set; }
    }
}

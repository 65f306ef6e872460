/*
 * Six optional settings: five nullable booleans, each with three states (true, false, or null for
 * not set), and one optional text. The = null initializers restate the default.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntDadosGeraisParametrosAux
    {
        public bool? TesteRodagem { get; set; } = null;
        public bool? LavaCarro { get; set; } = null;
        public bool? VeiculoRebocado { get; set; } = null;
        public bool? AgendamentoInspecao { get; set; } = null;
        public bool? OfiDedicadaAtendimentoCampo { get; set; } = null;
        public string? MotivoServico { get; set; } = null;
    }
}

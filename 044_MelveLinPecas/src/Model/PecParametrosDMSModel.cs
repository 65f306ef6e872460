/*
 * Pieces-module parameters held as single-character flags that start as 'N', plus
 * EmpresaDuplicarPecas, which starts null, and ModeloLayoutOrcamento, which starts at 0.
 */
namespace MelveLin.Pecas.Model
{
    public class PecParametrosDMSModel
    {
        public char PoliticaPrecosIndividualizada { get; set; } = 'N';
        public string EmpresaDuplicarPecas { get; set; }
        public char TriggerPecas { get; set; } = 'N';
        public int ModeloLayoutOrcamento { get; set; }
        public char ColunasValoresIPIConsulta { get; set; } = 'N';
    }
}

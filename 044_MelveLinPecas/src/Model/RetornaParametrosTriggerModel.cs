/*
 * Data carrier keeping EmpresaDuplicarPecas and ParametrosPecasDms as strings, with TriggerPecas
 * defaulting to 'N'.
 */
namespace MelveLin.Pecas.Model
{
    public class RetornaParametrosTriggerModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string EmpresaDuplicarPecas { get; set; }
        public string ParametrosPecasDms { get; set; }
        public char? TriggerPecas { get; set; } = 'N';
    }
}

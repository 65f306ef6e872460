/*
 * Result with the OS and line numbers, item code and description, and a MecanicoEnabled flag.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DetalhePecaOSResult
    {
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public bool MecanicoEnabled { get; set; }
    }
}

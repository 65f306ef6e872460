/*
 * Names a process by text NomeProcesso and integer NumeroProcesso.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaListaProcessosScaniaModel
    {
        public string NomeProcesso { get; set; }
        public int NumeroProcesso { get; set; }
    }
}

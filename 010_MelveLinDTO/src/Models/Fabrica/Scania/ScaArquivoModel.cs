/*
 * Joins ArquivoDiretorio and ArquivoNome with a backslash into ArquivoCompleto; assigning to
 * ArquivoCompleto has no effect.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaArquivoModel
    {
        public string ArquivoCompleto { get => $"{ArquivoDiretorio}\\{ArquivoNome}"; set { } }
        public string ArquivoNome { get; set; }
        public string ArquivoDiretorio { get; set; }
    }
}

using System.ComponentModel;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Request to process a received file, identified by Arquivo and optionally by name.
    /// </summary>
    public class ScaProcessaArquivoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Arquivo { get; set; }
        public string? ArquivoNome { get; set; }
        /// <summary>
        /// DefaultValue only describes the default for documentation and serializers. A bool that
        /// is left out keeps the initial value below, so it binds as true.
        /// </summary>
        [DefaultValue(true)]
        public bool ValidaProcessamentoHoje { get; set; } = true;

    }
}

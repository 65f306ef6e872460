/*
 * Configures the log search screen with lists of value-and-description pairs for severities and
 * processes, and two flags for detail visibility. SisLogGravarLogResult returns the long id and
 * the description of a written log.
 */
namespace MelveLin.DTO.Results.SisLog
{
    public class SisLogConfiguraTelaPesquisaResult
    {
        public List<SisLogListaBase> Severidades { get; set; }

        public List<SisLogListaBase> Processos { get; set; }

        public bool VisualizaDetalhesIntegracao { get; set; }

        public bool VisualizaDetalhesExcecao { get; set; }
    }

    public class SisLogListaBase
    {
        public int Valor { get; set; }

        public string Descricao { get; set; }
    }

    public class SisLogGravarLogResult
    {
        public long Id { get; set; }

        public string Descricao { get; set; }
    }
}

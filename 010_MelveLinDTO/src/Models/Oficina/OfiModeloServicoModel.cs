/*
 * A service model that links a model and a service, with its description and a TMO file column
 * name.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiModeloServicoModel
    {
        public string ModeloServico { get; set; }
        public int Empresa { get; set; }
        public string DesModeloServico { get; set; }
        public string ColunaArquivoTmo { get; set; }
        public string Modelo { get; set; }
        public string Servico { get; set; }
    }
}

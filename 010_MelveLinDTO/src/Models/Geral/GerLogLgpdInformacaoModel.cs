/*
 * Records Instituicao, Cnpj and TipoDeInformacao, plus DadosEnviados, which starts as an empty
 * list so entries can be added directly.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdInformacaoModel
    {
        public string Instituicao { get; set; }
        public string Cnpj { get; set; }
        public string TipoDeInformacao { get; set; }
        /// <summary>
        /// Dados do cliente enviados à instituição
        /// </summary>
        public List<GerLogLgpdDadosEnviadosModel> DadosEnviados { get; set; } = new List<GerLogLgpdDadosEnviadosModel>();
    }
}

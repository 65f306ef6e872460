using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Requests.Configuracao.Cadastro
{
    /// <summary>
    /// Classe para passagem de parâmetros do endpoint do MntWebServices
    /// </summary>
    public class MntWebServicesRequest : MntWebServicesModels
    {
        /// <summary>
        /// WsUf modificado pelo usuário na edição
        /// </summary>
        public string Alterado_WsUf { get; set; }

        // Os dados restantes da Request são herdados de MntWebServicesModels
    }
}

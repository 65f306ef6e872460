using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Responses.Mobile;

public class MobSolicitacaoMidiaResponse : MobSolicitacaoMidiaModel
{
    public MobSolicitacaoMidiaResponse()
    {

    }

    /// <summary>
    /// Copies IdArquivo, Empresa, Revenda, Contato and NroSolicitacao only; a null model throws
    /// NullReferenceException.
    /// </summary>
    public MobSolicitacaoMidiaResponse(MobSolicitacaoMidiaModel model)
    {
        IdArquivo = model.IdArquivo;
        Empresa = model.Empresa;
        Revenda = model.Revenda;
        Contato = model.Contato;
        NroSolicitacao = model.NroSolicitacao;
    }

    /// <summary>
    /// Typed as the base MobFotoCapaModel, so it can also hold a MobFotoCapaResponse, and the
    /// serializer follows the runtime type when it writes it.
    /// </summary>
    public MobFotoCapaModel Arquivo { get; set; }
}

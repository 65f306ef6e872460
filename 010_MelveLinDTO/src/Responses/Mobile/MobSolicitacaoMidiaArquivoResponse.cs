/*
 * Extends the media request model with a cover-photo response file. The copy constructor takes
 * exactly five identifying members from a model and leaves Arquivo null.
 */
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Responses.Mobile;

public class MobSolicitacaoMidiaArquivoResponse : MobSolicitacaoMidiaModel
{
    public MobSolicitacaoMidiaArquivoResponse()
    {

    }

    /// <summary>
    /// Copies IdArquivo, Empresa, Revenda, Contato and NroSolicitacao only; a null model throws
    /// NullReferenceException.
    /// </summary>
    public MobSolicitacaoMidiaArquivoResponse(MobSolicitacaoMidiaModel model)
    {
        IdArquivo = model.IdArquivo;
        Empresa = model.Empresa;
        Revenda = model.Revenda;
        Contato = model.Contato;
        NroSolicitacao = model.NroSolicitacao;
    }
    public MobFotoCapaResponse Arquivo { get; set; }
}

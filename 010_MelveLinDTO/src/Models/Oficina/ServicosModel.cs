/*
 * Declares Newtonsoft.Json contracts for selecting, validating and removing services and parts,
 * plus the listing, result and filter types for services. Pre-selection and removal requests carry
 * the client's current lists of PecaSelecionadaModel and ServicoSelecionadoModel, and their
 * results return the same lists under the same keys. The client can therefore send what it holds
 * and receive the updated state back. The filter class tags each property with SQLPaginacaoFiltro
 * and an identifier string instead of a JSON name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The request carries both the current lists and the new items (ServicoNovoSelecionado,
    /// PecasNovasSelecionadas), so a handler can merge them without any stored state.
    /// </summary>
    public class PreSelecionaServicoRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("usuario")]
        public virtual int Usuario { get; set; }
        [JsonProperty("chassi")]
        public virtual string Chassi { get; set; }
        [JsonProperty("autorizacao")]
        public virtual string Autorizacao { get; set; }
        [JsonProperty("contato")]
        public virtual long? Contato { get; set; }
        [JsonProperty("nroos")]
        public virtual int? NroOs { get; set; }
        [JsonProperty("tipoos")]
        public virtual string TipoOs { get; set; }
        [JsonProperty("nrosolicitacao")]
        public virtual int? NroSolicitacao { get; set; }
        [JsonProperty("qtdhoras")]
        public virtual double? QtdHoras { get; set; }
        [JsonProperty("perguntarequisicaomaodeobraantiga")]
        public virtual string PerguntaRequisicaoMaodeobraAntiga { get; set; }
        [JsonProperty("utilizaapontamento")]
        public virtual bool UtilizaApontamento { get; set; }
        [JsonProperty("alteraservico")]
        public virtual bool AlteraServico { get; set; }
        [JsonProperty("retornalista")]
        public virtual bool RetornaLista { get; set; }
        [JsonProperty("mntordemservico")]
        public virtual bool MntOrdemServico { get; set; }
        [JsonProperty("aceitaqtdzerada")]
        public virtual bool AceitaQtdZerada { get; set; }
        [JsonProperty("solicitaqtd")]
        public virtual bool SolicitaQtd { get; set; }
        /// <summary>
        /// Qtd is a non-nullable double, while QtdHoras is nullable. An absent "qtd" therefore
        /// becomes 0, but an absent "qtdhoras" stays null.
        /// </summary>
        [JsonProperty("qtd")]
        public virtual double Qtd { get; set; }
        [JsonProperty("descricao")]
        public virtual string Descricao { get; set; }
        /// <summary>
        /// This nested object is null when the key is absent.
        /// </summary>
        [JsonProperty("serviconovoselecionado")]
        public virtual ServicoSelecionadoModel ServicoNovoSelecionado { get; set; }
        [JsonProperty("pecasnovasselecionadas")]
        public virtual List<PecaSelecionadaModel> PecasNovasSelecionadas { get; set; }
        [JsonProperty("itensselecionados")]
        public virtual List<PecaSelecionadaModel> PecasSelecionadas { get; set; }
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
    }

    /// <summary>
    /// Reuses the request's list keys, so the returned lists can be sent back unchanged in the next
    /// request.
    /// </summary>
    public class PreSelecionaServicoResult
    {
        [JsonProperty("itensselecionados")]
        public virtual List<PecaSelecionadaModel> PecasSelecionadas { get; set; }
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
        [JsonProperty("mensagemalerta")]
        public virtual string MensagemAlerta { get; set; }
    }

    public class PecaSelecionadaModel
    {
        /// <summary>
        /// This int uses the same key and type as ServicoSelecionadoModel.Servico.
        /// </summary>
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
        [JsonProperty("itemestoque")]
        public virtual int ItemEstoque { get; set; }
        [JsonProperty("itemestoquepub")]
        public virtual string? ItemEstoquePub { get; set; }
        [JsonProperty("desitemestoque")]
        public virtual string DesItemEstoque { get; set; }
        /// <summary>
        /// Quantidade is a long, so only whole quantities fit, unlike the double quantities on the
        /// request types.
        /// </summary>
        [JsonProperty("quantidade")]
        public virtual long Quantidade { get; set; }
        [JsonProperty("precopublicoatual")]
        public virtual double? PrecoPublicoAtual { get; set; }
        [JsonProperty("kit")]
        public virtual long? Kit { get; set; }
        [JsonProperty("contrato")]
        public virtual string? Contrato { get; set; }
        /// <summary>
        /// NroSolicitacao is a string here but an int? on PreSelecionaServicoRequest. Moving the
        /// value between them needs a conversion.
        /// </summary>
        [JsonProperty("nrosolicitacao")]
        public virtual string? NroSolicitacao { get; set; }
    }

    public class ServicoSelecionadoModel
    {
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
        [JsonProperty("modeloservico")]
        public virtual string ModeloServico { get; set; }
        [JsonProperty("maodeobra")]
        public virtual string Maodeobra { get; set; }
        [JsonProperty("detalhamentoengenharia")]
        public virtual string? DetalhamentoEngenharia { get; set; }
        [JsonProperty("adicionalservico")]
        public virtual string? AdicionalServico { get; set; }
        [JsonProperty("desresumida")]
        public virtual string? DesResumida { get; set; }
        /// <summary>
        /// UnidadeTempo is a non-nullable double, so it becomes 0 when absent.
        /// </summary>
        [JsonProperty("unidadetempo")]
        public virtual double UnidadeTempo { get; set; }
        [JsonProperty("kit")]
        public virtual long? Kit { get; set; }
        [JsonProperty("valservico")]
        public virtual double? ValServico { get; set; }
        [JsonProperty("anomodelo")]
        public virtual int? AnoModelo { get; set; }
        /// <summary>
        /// TipoRequisicao is an int here but a string? on ResultadoServicosAtendimentoOficina, so
        /// copying between the two needs a conversion.
        /// </summary>
        [JsonProperty("tiporequisicao")]
        public virtual int TipoRequisicao { get; set; }
        [JsonProperty("contrato")]
        public virtual string? Contrato { get; set; }
        [JsonProperty("nrosolicitacao")]
        public virtual string? NroSolicitacao { get; set; }
        [JsonProperty("codservgm")]
        public virtual string? CodServGm { get; set; }
    }

    /// <summary>
    /// Carries the candidate service together with the services already selected, so the check can
    /// compare against the existing list.
    /// </summary>
    public class ValidaDadosServicoRequest
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("revenda")]
        public virtual int Revenda { get; set; }
        [JsonProperty("usuario")]
        public virtual int Usuario { get; set; }
        [JsonProperty("alteraservico")]
        public virtual bool AlteraServico { get; set; }
        [JsonProperty("solicitaqtd")]
        public virtual bool SolicitaQtd { get; set; }
        [JsonProperty("qtdhoras")]
        public virtual double? QtdHoras { get; set; }
        [JsonProperty("maodeobra2")]
        public virtual string? Maodeobra2 { get; set; }
        [JsonProperty("serviconovoselecionado")]
        public virtual ServicoSelecionadoModel ServicoNovoSelecionado { get; set; }
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
    }

    /// <summary>
    /// The C# names differ from the keys: MostrarTelaDadosServico maps to
    /// "mostrartelacadastroservico", and the key "maodeobra2desricaoenabled" is spelled as shown.
    /// Clients must use the keys.
    /// </summary>
    public class ValidaDadosServicoResult
    {
        [JsonProperty("mostrartelacadastroservico")]
        public virtual bool MostrarTelaDadosServico { get; set; }
        [JsonProperty("maodeobra2valorenabled")]
        public virtual bool ValorEnabled { get; set; }

        [JsonProperty("maodeobra2desricaoenabled")]
        public virtual bool DescricaoEnabled { get; set; }
    }

    /// <summary>
    /// ServicoRemovido is a plain int, so an absent key becomes 0. The lists arrive under the
    /// shared selection keys.
    /// </summary>
    public class RemoverServicoRequest
    {
        [JsonProperty("perguntaexcluirservico")]
        public virtual string? PerguntaExcluirServico { get; set; }
        [JsonProperty("servicoremovido")]
        public virtual int ServicoRemovido { get; set; }
        [JsonProperty("itensselecionados")]
        public virtual List<PecaSelecionadaModel> PecasSelecionadas { get; set; }
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
    }

    /// <summary>
    /// Returns the lists under the same keys as the request.
    /// </summary>
    public class RemoverServicoResult
    {
        [JsonProperty("itensselecionados")]
        public virtual List<PecaSelecionadaModel> PecasSelecionadas { get; set; }
        [JsonProperty("servicosselecionados")]
        public virtual List<ServicoSelecionadoModel> ServicosSelecionados { get; set; }
    }

    #region DTO Serviços Atendimento Oficina
    /// <summary>
    /// ValServicoUnitario is read from and written to "valservico", not "valservicounitario".
    /// </summary>
    public class ServicosAtendimentoOficinaModel
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
        [JsonProperty("maodeobra")]
        public virtual string? MaoDeObra { get; set; }
        [JsonProperty("modeloservico")]
        public virtual string? ModeloServico { get; set; }
        [JsonProperty("unidadetempo")]
        public virtual double UnidadeTempo { get; set; }
        [JsonProperty("anomodelo")]
        public virtual int? AnoModelo { get; set; }
        [JsonProperty("valservico")]
        public virtual double? ValServicoUnitario { get; set; }
        [JsonProperty("desmaodeobra")]
        public virtual string? DesMaoDeObra { get; set; }
        [JsonProperty("desresumida")]
        public virtual string? DesResumida { get; set; }
        [JsonProperty("despromo")]
        public virtual string? DesPromo { get; set; }
        [JsonProperty("desmodelo")]
        public virtual string? DesModelo { get; set; }
        /// <summary>
        /// CustoMaoObra is non-nullable, unlike the nullable unit price, so it reads as 0 when
        /// absent.
        /// </summary>
        [JsonProperty("customaoobra")]
        public virtual double CustoMaoObra { get; set; }
    }

    /// <summary>
    /// Here ValServicoUnitario is a float? under "valservicounitario". A float keeps about seven
    /// significant digits, so a double price of 1234567.89 copied into it is stored as 1234567.875.
    /// </summary>
    public class ResultadoServicosAtendimentoOficina
    {
        [JsonProperty("empresa")]
        public virtual int Empresa { get; set; }
        [JsonProperty("servico")]
        public virtual int Servico { get; set; }
        [JsonProperty("maodeobra")]
        public virtual string? MaoDeObra { get; set; }
        [JsonProperty("modeloservico")]
        public virtual string? ModeloServico { get; set; }
        [JsonProperty("unidadetempo")]
        public virtual double UnidadeTempo { get; set; }
        [JsonProperty("montadora")]
        public virtual string Montadora { get; set; }
        [JsonProperty("detalhamentoengenharia")]
        public virtual string? DetalhamentoEngenharia { get; set; }
        [JsonProperty("desdetalhamentoresumida")]
        public virtual string? DesDetalhamentoResumida { get; set; }
        [JsonProperty("anomodelo")]
        public virtual int? AnoModelo { get; set; }
        [JsonProperty("valservicounitario")]
        public virtual float? ValServicoUnitario { get; set; }
        [JsonProperty("desmaodeobra")]
        public virtual string? DesMaoDeObra { get; set; }
        [JsonProperty("desresumida")]
        public virtual string? DesResumida { get; set; }
        [JsonProperty("codservgm")]
        public virtual string? CodServGm { get; set; }
        [JsonProperty("autorizacao")]
        public virtual string Autorizacao { get; set; }
        /// <summary>
        /// TipoRequisicao is held as text in this type.
        /// </summary>
        [JsonProperty("tiporequisicao")]
        public virtual string? TipoRequisicao { get; set; }
        [JsonProperty("adicionalservico")]
        public virtual string? AdicionalServico { get; set; }
    }

    /// <summary>
    /// This class has no JsonProperty names, so Newtonsoft uses the C# names and matches them
    /// case-insensitively when reading. Every property is nullable, so an unset filter stays null.
    /// </summary>
    public class ServicosAtendimentoOficinaFiltroModel
    {
        /// <summary>
        /// The public _ID constant passes the same string to the attribute that other code can
        /// reference. The _DESC constant beside it holds a label text.
        /// </summary>
        [MelveLin.Utils.Model.SQLPaginacaoFiltro(SERVICO_ID)]
        public virtual int? Servico { get; set; }
        public const string SERVICO_ID = "A.Servico";
        public const string SERVICO_DESC = "Código";

        [MelveLin.Utils.Model.SQLPaginacaoFiltro(MAODEOBRA_ID)]
        public virtual string? MaoDeObra { get; set; }
        public const string MAODEOBRA_ID = "A.MaoDeObra";
        public const string MAODEOBRA_DESC = "Mão de Obra";

        [MelveLin.Utils.Model.SQLPaginacaoFiltro(DES_RESUMIDA_ID)]
        public virtual string? DesResumida { get; set; }
        public const string DES_RESUMIDA_ID = "A.DesResumida";
        public const string DES_RESUMIDA_DESC = "Descrição";

        [MelveLin.Utils.Model.SQLPaginacaoFiltro(VAL_SERVICO_UNITARIO_ID)]
        public virtual double? ValServicoUnitario { get; set; }
        public const string VAL_SERVICO_UNITARIO_ID = "A.ValServicoUnitario";
        public const string VAL_SERVICO_UNITARIO_DESC = "Preço";

        /// <summary>
        /// These two properties pass literal strings with no matching constants, so a change to
        /// them must be made here directly.
        /// </summary>
        [MelveLin.Utils.Model.SQLPaginacaoFiltro("A.DesPromo")]
        public virtual string? DesPromo { get; set; }

        [MelveLin.Utils.Model.SQLPaginacaoFiltro("A.DesModelo")]
        public virtual string? DesModelo { get; set; }
    }

    /// <summary>
    /// Adds one int to the service model. It becomes 0 when "ciclovidacontatoid" is absent.
    /// </summary>
    public class ServicosCicloVidaAtendimentoOficinaModel : ServicosAtendimentoOficinaModel
    {
        [JsonProperty("ciclovidacontatoid")]
        public virtual int CicloVidaContatoId { get; set; }
    }
    #endregion
}

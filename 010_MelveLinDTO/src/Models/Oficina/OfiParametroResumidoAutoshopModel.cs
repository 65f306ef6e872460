/*
 * Summarised Autoshop parameters. The base class holds footer and note texts, layout codes,
 * Topmotive login, approval switches, catalogue settings and WhatsApp message templates. The
 * derived class adds the currently selected lookup objects. OfiParametroAutoshopModel extends the
 * derived class and OfiParametroConfiguradoAutoshopModel extends the base class, so any field
 * added to the base reaches both.
 */
using MelveLin.DTO.Models.Tordavo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Each selection is a whole lookup object holding a code and a description. It stays null
    /// until assigned.
    /// </summary>
    public class OfiParametroResumidoAutoshopModel : OfiParametroResumidoAutoshopBaseModel
    {
        public OfiAutoshopModeloFichaSimplificadaModel ModeloSelecionado { get; set; }

        public OfiAutoshopTipoCombustivelModel CombustivelSelecionado { get; set; }

        public OfiAutoshopCategoriaVeiculoModel CategoriaSelecionada { get; set; }

        public OfiAutoshopCorFichaSimplificadaModel CorSelecionada { get; set; }

        public OfiAutoshopClienteNaoIdentificadoModel ClienteNaoIdentificado { get; set; }

        public OfiAutoshopTipoServicoModel TipoServicoSelecionado { get; set; }

        public OfiAutoshopMecanicoModel MecanicoSelecionado { get; set; }
    }

    public class OfiParametroResumidoAutoshopBaseModel
    {
        /// <summary>
        /// The OS footer allows 500 characters and the budget note allows 400, each with its own
        /// validation message. ObsAtendimento shares the 400 limit but uses the default message.
        /// </summary>
        [MaxLength(500, ErrorMessage = "O campo 'Texto de rodapé OS' aceita no máximo 500 caracteres.")]
        public string TextoRodapeOs { get; set; }

        [MaxLength(400, ErrorMessage = "O campo 'Texto de rodapé Orçamento' aceita no máximo 400 caracteres.")]
        public string ObsOrcamento { get; set; }

        [MaxLength(400)]
        public string ObsAtendimento { get; set; }

        /// <summary>
        /// Single-character switches like this one are nullable, so an unset switch is null rather
        /// than any stored char.
        /// </summary>
        public char? VerificaClienteFatAlterado { get; set; }

        public List<OfiVisibilidadeParametroModel> Permissoes { get; set; }

        public int? ModeloLayoutOrcamento { get; set; }

        public int? ModeloLayoutRomaneio { get; set; }

        public int? ModeloLayoutOS { get; set; }

        /// <summary>
        /// Same 200-character cap as LoginTopmotiveParametros.Url.
        /// </summary>
        [MaxLength(200)]
        public string UrlTopmotive { get; set; }

        public LoginTopmotiveParametros LoginTopmotive { get; set; }

        public char? AutoShopMecanicoRequerido { get; set; }

        public char? AutoshopEstoqueZero { get; set; }

        public char? UtilizaNomeFantasia { get; set; }

        public char? AutoShopOrigemTrafegoObrigatorio { get; set; }

        public char? PermiteDataRetroativaAgenda { get; set; }

        public string AutoShopTituloDocumento { get; set; }

        /// <summary>
        /// A new instance gets this greeting template. Its upper-case placeholders,
        /// NOME_COMPLETO_CLIENTE and NOME_FANTASIA_EMPRESA, are stored unchanged, with \n line
        /// breaks. Assignment or deserialization may overwrite the default.
        /// </summary>
        public string AutoShopSaudacaoWhatsApp { get; set; } = "Olá NOME_COMPLETO_CLIENTE\nObrigado por escolher a empresa NOME_FANTASIA_EMPRESA.";

        /// <summary>
        /// The placeholders SEVICO_PERIODICO and DATA_SEVICO are spelt exactly as shown, so any
        /// text substitution must match that spelling.
        /// </summary>
        public string AutoShopCicloVidaWhatsApp { get; set; } = "Olá NOME_COMPLETO_CLIENTE \nRazão social: RAZAO_SOCIAL_EMPRESA \nEstava acompanhando no sistema que a sua última SEVICO_PERIODICO foi realizada no dia DATA_SEVICO.\nPela sua média de KM ou período para troca, a data para realizar a SEVICO_PERIODICO está chegando.\nGostaria de agendar uma visita?";

        public int? ModeloLayoutOrcamentoBalcao { get; set; }

        public char? AutoshopAprovacaoPeca { get; set; }

        public char? AprovacaoNovoProduto { get; set; }

        public char? AprovacaoNovoServico { get; set; }

        public char? SubirAprovacoes { get; set; }

        public CatalogoParametroModel Catalogo { get; set; }

        public int? TermoPadraoDefault { get; set; }
    }
}
